/*
 * Byte-backed menu identifiers, numbered implicitly from NaoDefinido at zero to CorteDeSecao at
 * seven.
 */
namespace Solribex.Maquina.Controladores.Guide.Core.EnumTelas
{
    public enum EnumMenu : byte
    {
        NaoDefinido,
        ModoGuia,
        RetaAb,
        CurvaAb,
        CurvaLivre,
        Padrao,
        Limites,
        CorteDeSecao
    }
}
