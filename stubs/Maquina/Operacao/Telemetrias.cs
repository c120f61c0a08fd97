// Stand-ins for the maker's operation records: the six kinds of telemetry, the queries that fetch
// them for a work and the collections that group them. RepositorioOperacao answers the queries.
using Solribex.Framework.Aplicacao.Messaging;
using Solribex.Framework.Modelo;
using Solribex.Framework.Modelo.Consulta;
using Solribex.Maquina.Cadastro.DominioOperacao.Mensagens.TelemetriasContinua;
using Solribex.Maquina.Cadastro.DominioOperacao.Mensagens.TelemetriasContinuaResumida;
using Solribex.Maquina.Mensagens.ModuloCapacidade.Dispositivos.Dados;
using Solribex.Maquina.Mensagens.ModuloCapacidade.TrabalhosPorAplicacao.Dados;
using Solribex.Maquina.Mensagens.ModuloOperacao.TelemetriasContinua.Dados;
using Solribex.Maquina.Mensagens.ModuloOperacao.TelemetriasContinuaResumida.Dados;
using Solribex.Maquina.Mensagens.ModuloOperacao.TelemetriasIntermitente.Dados;
using Solribex.Maquina.Mensagens.ModuloOperacao.TelemetriasIntermitenteResumida.Dados;
using Solribex.Maquina.Mensagens.ModuloOperacao.TelemetriasPontual.Dados;
using Solribex.Maquina.Mensagens.ModuloOperacao.TelemetriasPontualResumida.Dados;
using Solribex.Maquina.Mensagens.ModuloOperacao.SessoesDeTrabalho.Dados;
using Solribex.Mathematics.Model.Dimensions.Length;
using Solribex.Mathematics.Model.Drawing;
using Solribex.Mathematics.Model.Geographic;

namespace Solribex.Maquina.Cadastro.DominioOperacao.Mensagens
{
    /// <summary>A query for every telemetry of one kind that a device recorded for a work.</summary>
    public abstract class ObterTelemetriasPorTrabalho<T, TAviso>(IdentidadeDispositivo identidadeDispositivo,
        IdentidadeTrabalhoPorAplicacao identidadeTrabalhoPorAplicacao, int indice, int tamanho, bool buscarSensores,
        TAviso avisoNaoEncontrado) : IMensagem<Result<PaginaResultado<T>, TAviso>>
    {
        public IdentidadeDispositivo IdentidadeDispositivo { get; } = identidadeDispositivo;
        public IdentidadeTrabalhoPorAplicacao IdentidadeTrabalhoPorAplicacao { get; } = identidadeTrabalhoPorAplicacao;
        public int Indice { get; } = indice;
        public int Tamanho { get; } = tamanho;
        public bool BuscarSensores { get; } = buscarSensores;
        public TAviso AvisoNaoEncontrado { get; } = avisoNaoEncontrado;
    }

    public class ColecaoTelemetria<T>(IEnumerable<T> itens)
    {
        public IReadOnlyList<T> Itens { get; } = itens.ToList();

        public LegendWithPaint Legenda { get; set; }
    }

    /// <summary>The stretch a swath covers across the vehicle's heading at one reading.</summary>
    public record SegmentoGeometrico(Position2D Inicio, Position2D Fim)
    {
        /// <summary>From offset de to offset ate, in metres to the right of the heading (degrees from north).</summary>
        public static SegmentoGeometrico Transversal(Position2D centro, double rumoGraus, double de, double ate)
        {
            var rumo = rumoGraus * Math.PI / 180;
            Position2D Ponto(double d) => new(centro.X + d * Math.Cos(rumo), centro.Y - d * Math.Sin(rumo));
            return new(Ponto(de), Ponto(ate));
        }
    }
}

namespace Solribex.Maquina.Mensagens.ModuloOperacao.TelemetriasContinua.Dados
{
    public record TelemetriaContinua(DateTime DataHora, Position2D Posicao, double Rumo);
    public enum AvisosTelemetriaContinua { Nenhum, TelemetriaNaoEncontrada }
}

namespace Solribex.Maquina.Mensagens.ModuloOperacao.TelemetriasContinuaResumida.Dados
{
    public record TelemetriaContinuaResumida(DateTime DataHora, Position2D Posicao, double Rumo);
    public enum AvisosTelemetriaContinuaResumida { Nenhum, TelemetriaNaoEncontrada }
}

namespace Solribex.Maquina.Mensagens.ModuloOperacao.TelemetriasIntermitente.Dados
{
    public record TelemetriaIntermitente(DateTime DataHora, Position2D Posicao);
    public enum AvisosTelemetriaIntermitente { Nenhum, TelemetriaNaoEncontrada }
}

namespace Solribex.Maquina.Mensagens.ModuloOperacao.TelemetriasIntermitenteResumida.Dados
{
    public record TelemetriaIntermitenteResumida(DateTime DataHora, Position2D Posicao);
    public enum AvisosTelemetriaIntermitenteResumida { Nenhum, TelemetriaNaoEncontrada }
}

namespace Solribex.Maquina.Mensagens.ModuloOperacao.TelemetriasPontual.Dados
{
    public record TelemetriaPontual(DateTime DataHora, Position2D Posicao);
    public enum AvisosTelemetriaPontual { Nenhum, TelemetriaNaoEncontrada }
}

namespace Solribex.Maquina.Mensagens.ModuloOperacao.TelemetriasPontualResumida.Dados
{
    public record TelemetriaPontualResumida(DateTime DataHora, Position2D Posicao);
    public enum AvisosTelemetriaPontualResumida { Nenhum, TelemetriaNaoEncontrada }
}

namespace Solribex.Maquina.Mensagens.ModuloOperacao.TelemetriasContinua
{
    public class ObterTodasTelemetriasContinuaPorTrabalhoPorAplicacao(IdentidadeDispositivo identidadeDispositivo,
        IdentidadeTrabalhoPorAplicacao identidadeTrabalhoPorAplicacao, int indice, int tamanho, bool buscarAlarmes, bool buscarSensores)
        : Cadastro.DominioOperacao.Mensagens.ObterTelemetriasPorTrabalho<TelemetriaContinua, AvisosTelemetriaContinua>(
            identidadeDispositivo, identidadeTrabalhoPorAplicacao, indice, tamanho, buscarSensores, AvisosTelemetriaContinua.TelemetriaNaoEncontrada)
    {
        public bool BuscarAlarmes { get; } = buscarAlarmes;
    }
}

namespace Solribex.Maquina.Mensagens.ModuloOperacao.TelemetriasContinuaResumida
{
    public class ObterTodasTelemetriasContinuaResumidaPorTrabalhoPorAplicacao(IdentidadeDispositivo identidadeDispositivo,
        IdentidadeTrabalhoPorAplicacao identidadeTrabalhoPorAplicacao, int indice, int tamanho, bool buscarSensores)
        : Cadastro.DominioOperacao.Mensagens.ObterTelemetriasPorTrabalho<TelemetriaContinuaResumida, AvisosTelemetriaContinuaResumida>(
            identidadeDispositivo, identidadeTrabalhoPorAplicacao, indice, tamanho, buscarSensores, AvisosTelemetriaContinuaResumida.TelemetriaNaoEncontrada);
}

namespace Solribex.Maquina.Mensagens.ModuloOperacao.TelemetriasIntermitente
{
    public class ObterTodasTelemetriasIntermitentePorTrabalhoPorAplicacao(IdentidadeDispositivo identidadeDispositivo,
        IdentidadeTrabalhoPorAplicacao identidadeTrabalhoPorAplicacao, int indice, int tamanho, bool buscarSensores)
        : Cadastro.DominioOperacao.Mensagens.ObterTelemetriasPorTrabalho<TelemetriaIntermitente, AvisosTelemetriaIntermitente>(
            identidadeDispositivo, identidadeTrabalhoPorAplicacao, indice, tamanho, buscarSensores, AvisosTelemetriaIntermitente.TelemetriaNaoEncontrada);
}

namespace Solribex.Maquina.Mensagens.ModuloOperacao.TelemetriasIntermitenteResumida
{
    public class ObterTodasTelemetriasIntermitenteResumidaPorTrabalhoPorAplicacao(IdentidadeDispositivo identidadeDispositivo,
        IdentidadeTrabalhoPorAplicacao identidadeTrabalhoPorAplicacao, int indice, int tamanho, bool buscarSensores)
        : Cadastro.DominioOperacao.Mensagens.ObterTelemetriasPorTrabalho<TelemetriaIntermitenteResumida, AvisosTelemetriaIntermitenteResumida>(
            identidadeDispositivo, identidadeTrabalhoPorAplicacao, indice, tamanho, buscarSensores, AvisosTelemetriaIntermitenteResumida.TelemetriaNaoEncontrada);
}

namespace Solribex.Maquina.Mensagens.ModuloOperacao.TelemetriasPontual
{
    public class ObterTodasTelemetriasPontualPorTrabalhoPorAplicacao(IdentidadeDispositivo identidadeDispositivo,
        IdentidadeTrabalhoPorAplicacao identidadeTrabalhoPorAplicacao, int indice, int tamanho, bool buscarSensores)
        : Cadastro.DominioOperacao.Mensagens.ObterTelemetriasPorTrabalho<TelemetriaPontual, AvisosTelemetriaPontual>(
            identidadeDispositivo, identidadeTrabalhoPorAplicacao, indice, tamanho, buscarSensores, AvisosTelemetriaPontual.TelemetriaNaoEncontrada);
}

namespace Solribex.Maquina.Mensagens.ModuloOperacao.TelemetriasPontualResumida
{
    public class ObterTodasTelemetriasPontualResumidaPorTrabalhoPorAplicacao(IdentidadeDispositivo identidadeDispositivo,
        IdentidadeTrabalhoPorAplicacao identidadeTrabalhoPorAplicacao, int indice, int tamanho, bool buscarSensores)
        : Cadastro.DominioOperacao.Mensagens.ObterTelemetriasPorTrabalho<TelemetriaPontualResumida, AvisosTelemetriaPontualResumida>(
            identidadeDispositivo, identidadeTrabalhoPorAplicacao, indice, tamanho, buscarSensores, AvisosTelemetriaPontualResumida.TelemetriaNaoEncontrada);
}

namespace Solribex.Maquina.Cadastro.DominioOperacao.Mensagens.TelemetriasContinua
{
    /// <summary>A continuous reading with the stretch each section covered, sections side by side
    /// across the heading, centred on the reading.</summary>
    public record TelemetriaContinuaGeometria(TelemetriaContinua Telemetria, IReadOnlyList<SegmentoGeometrico> Secoes);

    public class ColecaoTelemetriaContinua(IEnumerable<TelemetriaContinuaGeometria> itens) : ColecaoTelemetria<TelemetriaContinuaGeometria>(itens);

    public static class FabricaTelemetriaContinuaGeometrica
    {
        public static TelemetriaContinuaGeometria CriarTelemetriaContinuaGeometria(TelemetriaContinua telemetria,
            SessaoDeTrabalhoSecao[] secoes)
        {
            var inicio = -secoes.Sum(s => s.Largura.Value) / 2;
            var segmentos = new List<SegmentoGeometrico>();
            foreach (var secao in secoes)
            {
                segmentos.Add(SegmentoGeometrico.Transversal(telemetria.Posicao, telemetria.Rumo, inicio, inicio + secao.Largura.Value));
                inicio += secao.Largura.Value;
            }

            return new(telemetria, segmentos);
        }
    }
}

namespace Solribex.Maquina.Cadastro.DominioOperacao.Mensagens.TelemetriasContinuaResumida
{
    /// <summary>A summarised reading with the one stretch the whole swath covered.</summary>
    public record TelemetriaContinuaResumidaGeometria(TelemetriaContinuaResumida Telemetria, SegmentoGeometrico Faixa);

    public class ColecaoTelemetriaContinuaResumida(IEnumerable<TelemetriaContinuaResumidaGeometria> itens)
        : ColecaoTelemetria<TelemetriaContinuaResumidaGeometria>(itens);

    public static class FabricaTelemetriaContinuaResumidaGeometrica
    {
        public static TelemetriaContinuaResumidaGeometria CriarTelemetriaContinuaResumidaGeometria(
            TelemetriaContinuaResumida telemetria, Metre largura) =>
            new(telemetria, SegmentoGeometrico.Transversal(telemetria.Posicao, telemetria.Rumo, -largura.Value / 2, largura.Value / 2));
    }
}

namespace Solribex.Maquina.Cadastro.DominioOperacao.Mensagens.TelemetriasIntermitente
{
    public class ColecaoTelemetriaIntermitente(IEnumerable<TelemetriaIntermitente> itens) : ColecaoTelemetria<TelemetriaIntermitente>(itens);
}

namespace Solribex.Maquina.Cadastro.DominioOperacao.Mensagens.TelemetriasIntermitenteResumida
{
    public class ColecaoTelemetriaIntermitenteResumida(IEnumerable<TelemetriaIntermitenteResumida> itens)
        : ColecaoTelemetria<TelemetriaIntermitenteResumida>(itens);
}

namespace Solribex.Maquina.Cadastro.DominioOperacao.Mensagens.TelemetriasPontual
{
    public class ColecaoTelemetriaPontual(IEnumerable<TelemetriaPontual> itens) : ColecaoTelemetria<TelemetriaPontual>(itens);
}

namespace Solribex.Maquina.Cadastro.DominioOperacao.Mensagens.TelemetriasPontualResumida
{
    public class ColecaoTelemetriaPontualResumida(IEnumerable<TelemetriaPontualResumida> itens) : ColecaoTelemetria<TelemetriaPontualResumida>(itens);
}
