// Stand-ins for the maker's operation records: alarm reports and the collections the device
// monitor groups them in.
using System.Collections.ObjectModel;
using Solribex.Maquina.Mensagens.ModuloOperacao.ApontamentosAlarme.Dados;
using Solribex.Maquina.Mensagens.ModuloOperacao.ApontamentosAlarmeResumido.Dados;
using Solribex.Mathematics.Model.Geographic;

namespace Solribex.Maquina.Mensagens.ModuloOperacao.ApontamentosAlarme.Dados
{
    /// <summary>Valor is the alarm's code.</summary>
    public record IdentidadeAlarme(int Valor);

    public record IdentidadeApontamentoAlarme(DateTime DataHora, IdentidadeAlarme IdentidadeAlarme);

    public record ApontamentoAlarme(IdentidadeApontamentoAlarme Identidade, Position2D Posicao);
}

namespace Solribex.Maquina.Mensagens.ModuloOperacao.ApontamentosAlarmeResumido.Dados
{
    public record ApontamentoAlarmeResumido(IdentidadeApontamentoAlarme Identidade);
}

namespace Solribex.Maquina.Cadastro.DominioOperacao.Mensagens.ApontamentosAlarme
{
    public class ColecaoApontamentoAlarme(IEnumerable<ApontamentoAlarme> alarmes)
    {
        public ObservableCollection<ApontamentoAlarme> Alarmes { get; } = new(alarmes);
    }
}

namespace Solribex.Maquina.Cadastro.DominioOperacao.Mensagens.ApontamentosAlarmeResumido
{
    public class ColecaoApontamentoAlarmeResumido(IEnumerable<ApontamentoAlarmeResumido> alarmes)
    {
        public ObservableCollection<ApontamentoAlarmeResumido> Alarmes { get; } = new(alarmes);
    }
}
