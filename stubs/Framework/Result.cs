// Stand-in for the maker's framework: a value or an error.
namespace Solribex.Framework.Modelo;

public readonly struct Result<T, E>
{
    private readonly T valor;
    private readonly E erro;

    private Result(T valor, E erro, bool isError)
    {
        this.valor = valor;
        this.erro = erro;
        IsError = isError;
    }

    public bool IsError { get; }

    public static Result<T, E> Ok(T valor) => new(valor, default, false);

    public static Result<T, E> Error(E erro) => new(default, erro, true);

    public bool TryGetValue(out T value, out E error)
    {
        value = valor;
        error = erro;
        return !IsError;
    }
}
