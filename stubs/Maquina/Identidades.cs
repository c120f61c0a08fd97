// Stand-ins for the maker's message contracts: the identities of devices, applications, controllers,
// device sessions and works.
using Solribex.Maquina.Cadastro.DominioControlador.Mensagens.ModuloBase.TiposAplicacao;
using Solribex.Maquina.Mensagens.ModuloCapacidade.Dispositivos.Dados;
using Solribex.Maquina.Mensagens.ModuloControlador.TiposControlador.Dados;
using Solribex.Maquina.Mensagens.ModuloOperacao.SessoesDeTrabalho.Dados;
using Solribex.Maquina.Mensagens.ModuloTrabalho.Trabalhos.Dados;
using Solribex.Mathematics.Model.Dimensions.Length;
using Solribex.Mathematics.Model.Geographic;

namespace Solribex.Maquina.Mensagens.ModuloCapacidade.Dispositivos.Dados
{
    public record IdentidadeDispositivo(long Valor);
}

namespace Solribex.Maquina.Cadastro.DominioControlador.Mensagens.ModuloBase.TiposAplicacao
{
    public record IdentidadeTipoAplicacao(string Nome);

    public static class FabricaIdentidadeTipoAplicacao
    {
        public static IdentidadeTipoAplicacao Teste { get; } = new(nameof(Teste));
        public static IdentidadeTipoAplicacao PlantioDeMudas { get; } = new(nameof(PlantioDeMudas));
        public static IdentidadeTipoAplicacao IrrigacaoDeMudas { get; } = new(nameof(IrrigacaoDeMudas));
        public static IdentidadeTipoAplicacao Fertil { get; } = new(nameof(Fertil));
        public static IdentidadeTipoAplicacao Veiculo { get; } = new(nameof(Veiculo));
        public static IdentidadeTipoAplicacao Pulverizacao { get; } = new(nameof(Pulverizacao));
    }
}

namespace Solribex.Maquina.Mensagens.ModuloControlador.TiposControlador.Dados
{
    public record IdentidadeTipoControlador(IdentidadeTipoAplicacao IdentidadeTipoAplicacao, byte Numero);
}

namespace Solribex.Maquina.Mensagens.ModuloControlador.DispositivosControlando.Dados
{
    public record IdentidadeDispositivoControlando(IdentidadeDispositivo IdentidadeDispositivo,
        IdentidadeTipoControlador IdentidadeTipoControlador);
}

namespace Solribex.Maquina.Mensagens.ModuloOperacao.SessoesDeTrabalho.Dados
{
    public record SessaoDeTrabalhoSecao(Metre Largura);

    public record SessaoDeTrabalho(IReadOnlyList<SessaoDeTrabalhoSecao> Secoes);
}

namespace Solribex.Maquina.Mensagens.ModuloOperacao.SessoesDoDispositivo.Dados
{
    public record IdentidadeSessaoDoDispositivo(IdentidadeDispositivo IdentidadeDispositivo);

    /// <summary>The device session the host hands a screen when it runs, with its work session.</summary>
    public record SessaoDoDispositivo(IdentidadeSessaoDoDispositivo Identidade, SessaoDeTrabalho SessaoDeTrabalho);
}

namespace Solribex.Maquina.Mensagens.ModuloOperacao.SessoesDoDispositivo.Eventos
{
    public record SessaoDoDispositivoAlterada(Dados.SessaoDoDispositivo SessaoDoDispositivo);
}

namespace Solribex.Maquina.Mensagens.ModuloTrabalho.Trabalhos.Dados
{
    public record IdentidadeTrabalho(long Valor);

    public record Trabalho(IdentidadeTrabalho Identidade, Contorno Contorno);
}

namespace Solribex.Maquina.Mensagens.ModuloCapacidade.TrabalhosPorAplicacao.Dados
{
    public class IdentidadeTrabalhoPorAplicacao(IdentidadeTrabalho identidade, IdentidadeTipoAplicacao identidadeTipoAplicacao)
    {
        public IdentidadeTrabalho Identidade { get; } = identidade;

        public IdentidadeTipoAplicacao IdentidadeTipoAplicacao { get; } = identidadeTipoAplicacao;
    }
}
