/*
 * Byte-backed lower-menu identifiers, with Nenhum at zero as the default and the six menus
 * numbered one to six.
 */
namespace Solribex.Maquina.Controladores.Guide.Core.EnumTelas
{
    public enum EnumMenuInferior : byte
    {
        Nenhum,
        MenuRealinhar,
        MenuCorrecao,
        MenuRedefinirAnguloCriarAb,
        MenuCriarApagarRecorte,
        MenuCriarApagarContorno,
        MenuCriarRedefinirBordadura
    }
}
