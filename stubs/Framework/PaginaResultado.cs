// Stand-in for the maker's framework: one page of a query's answer.
namespace Solribex.Framework.Modelo.Consulta;

public class PaginaResultado<T>(ReadOnlyMemory<T> itens)
{
    public ReadOnlyMemory<T> Itens { get; } = itens;
}

public static class ConsultaExtensions
{
    public static bool Any<T>(this ReadOnlyMemory<T> itens) => !itens.IsEmpty;

    public static IEnumerable<T> ToEnumerable<T>(this ReadOnlyMemory<T> itens) =>
        System.Runtime.InteropServices.MemoryMarshal.ToEnumerable(itens);

    public static IEnumerable<T> Flatten<T>(this IEnumerable<IEnumerable<T>> colecoes) => colecoes.SelectMany(x => x);
}
