using Solribex.Maquina.Controladores.ModeloApresentacao.Aplicativos.Veiculo;
using Solribex.Presentation.View.Components.Seletor;

namespace Solribex.Maquina.Controladores.Guide.Core.ViewModel.Principal.ModuloVeiculoNenhum;

/// <summary>
/// The operation screen of the no-vehicle mode; with no vehicle there is nothing to show but its owner.
/// </summary>
public class ConteudoCentralOperacaoVeiculoNenhumViewModel : IModeloApresentacaoConteudoPrincipal
{
    public ConteudoCentralOperacaoVeiculoNenhumViewModel(VeiculoNenhum veiculoNenhum)
    {
        VeiculoNenhum = veiculoNenhum;
    }

    public VeiculoNenhum VeiculoNenhum { get; }
}
