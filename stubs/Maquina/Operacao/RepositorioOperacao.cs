// Stand-in for the maker's operation store: in memory, seeded by the host or a test with works and
// telemetries per device and work. It answers the six telemetry queries with a page of what it
// holds, and with the query's error when it holds nothing for that device and work.
using Solribex.Framework.Aplicacao.Messaging;
using Solribex.Framework.Modelo;
using Solribex.Framework.Modelo.Consulta;
using Solribex.Maquina.Mensagens.ModuloCapacidade.Dispositivos.Dados;
using Solribex.Maquina.Mensagens.ModuloOperacao.TelemetriasContinua.Dados;
using Solribex.Maquina.Mensagens.ModuloOperacao.TelemetriasContinuaResumida.Dados;
using Solribex.Maquina.Mensagens.ModuloOperacao.TelemetriasIntermitente.Dados;
using Solribex.Maquina.Mensagens.ModuloOperacao.TelemetriasIntermitenteResumida.Dados;
using Solribex.Maquina.Mensagens.ModuloOperacao.TelemetriasPontual.Dados;
using Solribex.Maquina.Mensagens.ModuloOperacao.TelemetriasPontualResumida.Dados;
using Solribex.Maquina.Mensagens.ModuloOperacao.TelemetriasContinua;
using Solribex.Maquina.Mensagens.ModuloOperacao.TelemetriasContinuaResumida;
using Solribex.Maquina.Mensagens.ModuloOperacao.TelemetriasIntermitente;
using Solribex.Maquina.Mensagens.ModuloOperacao.TelemetriasIntermitenteResumida;
using Solribex.Maquina.Mensagens.ModuloOperacao.TelemetriasPontual;
using Solribex.Maquina.Mensagens.ModuloOperacao.TelemetriasPontualResumida;
using Solribex.Maquina.Mensagens.ModuloTrabalho.Trabalhos.Dados;

namespace Solribex.Maquina.Cadastro.DominioOperacao.Mensagens;

public class RepositorioOperacao
{
    private readonly Dictionary<IdentidadeDispositivo, Trabalho> trabalhos = new();
    private readonly Dictionary<(IdentidadeDispositivo, IdentidadeTrabalho, Type), Array> telemetrias = new();

    public void AdicionarTrabalho(IdentidadeDispositivo dispositivo, Trabalho trabalho)
    {
        lock (trabalhos) trabalhos[dispositivo] = trabalho;
    }

    /// <summary>The work the store holds for the device, or null.</summary>
    public Trabalho ObterTrabalho(IdentidadeDispositivo dispositivo)
    {
        lock (trabalhos) return trabalhos.GetValueOrDefault(dispositivo);
    }

    public void AdicionarTelemetrias<T>(IdentidadeDispositivo dispositivo, IdentidadeTrabalho trabalho, params T[] itens)
    {
        lock (telemetrias) telemetrias[(dispositivo, trabalho, typeof(T))] = itens;
    }

    public void Registrar(Bus bus)
    {
        Responder<ObterTodasTelemetriasContinuaPorTrabalhoPorAplicacao, TelemetriaContinua, AvisosTelemetriaContinua>(bus);
        Responder<ObterTodasTelemetriasContinuaResumidaPorTrabalhoPorAplicacao, TelemetriaContinuaResumida, AvisosTelemetriaContinuaResumida>(bus);
        Responder<ObterTodasTelemetriasIntermitentePorTrabalhoPorAplicacao, TelemetriaIntermitente, AvisosTelemetriaIntermitente>(bus);
        Responder<ObterTodasTelemetriasIntermitenteResumidaPorTrabalhoPorAplicacao, TelemetriaIntermitenteResumida, AvisosTelemetriaIntermitenteResumida>(bus);
        Responder<ObterTodasTelemetriasPontualPorTrabalhoPorAplicacao, TelemetriaPontual, AvisosTelemetriaPontual>(bus);
        Responder<ObterTodasTelemetriasPontualResumidaPorTrabalhoPorAplicacao, TelemetriaPontualResumida, AvisosTelemetriaPontualResumida>(bus);
    }

    private void Responder<TConsulta, T, TAviso>(Bus bus) where TConsulta : ObterTelemetriasPorTrabalho<T, TAviso>
    {
        bus.RegisterHandler<TConsulta, Result<PaginaResultado<T>, TAviso>>((consulta, _) =>
        {
            Array itens;
            lock (telemetrias)
                telemetrias.TryGetValue((consulta.IdentidadeDispositivo, consulta.IdentidadeTrabalhoPorAplicacao.Identidade, typeof(T)), out itens);

            return Task.FromResult(itens is T[] guardados
                ? Result<PaginaResultado<T>, TAviso>.Ok(new(guardados.Skip(consulta.Indice).Take(consulta.Tamanho).ToArray()))
                : Result<PaginaResultado<T>, TAviso>.Error(consulta.AvisoNaoEncontrado));
        });
    }
}
