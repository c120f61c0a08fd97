// Stand-in for the maker's presentation framework: the presenter the NavigationController pushes,
// around one view model.
namespace Solribex.Presentation.View.UseCase;

public class PresenterBase<TVM, TIn, TOut>(TVM modeloApresentacao) where TVM : ModeloApresentacaoBase<TIn, TOut>
{
    public TVM ModeloApresentacao { get; } = modeloApresentacao;
}
