/*
 * Byte-backed screen kinds, with Operacao at zero as the default.
 */
namespace Solribex.Maquina.Controladores.Guide.Core.EnumTelas
{
    public enum EnumTiposDeTelas : byte
    {
        Operacao,
        Configuracao,
        Navegacao,
        Relatorio
    }
}
