// Stand-in for the maker's presentation framework: marks a content a screen selector can show.
namespace Solribex.Presentation.View.Components.Seletor;

public interface IModeloApresentacaoConteudoPrincipal
{
}
