// Stand-in for the maker's framework: marks how the container instantiates a class. The container
// stand-in registers by the builders' registrations, so this only records the intent.
namespace Solribex.Dependencia;

public static class DependenciaAtributo
{
    public enum Instancia
    {
        InstanciaPorDependencia,
        InstanciaUnicaPorDependencia
    }
}

[AttributeUsage(AttributeTargets.Class)]
public sealed class DependenciaAttribute(DependenciaAtributo.Instancia instancia) : Attribute
{
    public DependenciaAtributo.Instancia Instancia { get; } = instancia;
}
