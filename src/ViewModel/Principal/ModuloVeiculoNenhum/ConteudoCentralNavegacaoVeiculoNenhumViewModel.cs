using Solribex.Maquina.Controladores.ModeloApresentacao.Aplicativos.Veiculo;
using Solribex.Presentation.View.Components.Seletor;

namespace Solribex.Maquina.Controladores.Guide.Core.ViewModel.Principal.ModuloVeiculoNenhum;

/// <summary>
/// The navigation screen of the no-vehicle mode; with no vehicle there is nothing to show but its owner.
/// </summary>
public class ConteudoCentralNavegacaoVeiculoNenhumViewModel : IModeloApresentacaoConteudoPrincipal
{
    public ConteudoCentralNavegacaoVeiculoNenhumViewModel(VeiculoNenhum veiculoNenhum)
    {
        VeiculoNenhum = veiculoNenhum;
    }

    public VeiculoNenhum VeiculoNenhum { get; }
}
