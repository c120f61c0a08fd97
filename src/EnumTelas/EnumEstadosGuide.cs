/*
 * Four guide states with implicit values, Normal being zero.
 */
namespace Solribex.Maquina.Controladores.Guide.Core.EnumTelas
{
    public enum EnumEstadosGuide
    {
        Normal,
        Desabilitado,
        Habilitado,
        Novo
    }
}
