using Solribex.Maquina.Controladores.ModeloApresentacao.Aplicativos.Veiculo;
using Solribex.Presentation.View.Components.Seletor;

namespace Solribex.Maquina.Controladores.Guide.Core.ViewModel.Principal.ModuloVeiculoNenhum;

/// <summary>
/// The report screen of the no-vehicle mode; with no vehicle there is nothing to show but its owner.
/// </summary>
public class ConteudoCentralRelatorioVeiculoNenhumViewModel : IModeloApresentacaoConteudoPrincipal
{
    public ConteudoCentralRelatorioVeiculoNenhumViewModel(VeiculoNenhum veiculoNenhum)
    {
        VeiculoNenhum = veiculoNenhum;
    }

    public VeiculoNenhum VeiculoNenhum { get; }
}
