/*
 * Defines the byte-backed controller kinds and extension methods that turn a kind into a
 * controller type identity, which is an application type plus a controller number.
 * ObterDispositivoControlando builds on that identity to pair it with a device. Because
 * ObterDispositivoControlando calls ObterTipoControlador, both methods throw for the same unmapped
 * kinds.
 */
using System;
using Solribex.Maquina.Mensagens.ModuloControlador.TiposControlador.Dados;
using Solribex.Maquina.Cadastro.DominioControlador.Mensagens.ModuloBase.TiposAplicacao;
using Solribex.Maquina.Mensagens.ModuloControlador.DispositivosControlando.Dados;
using Solribex.Maquina.Mensagens.ModuloCapacidade.Dispositivos.Dados;

namespace Solribex.Maquina.Controladores.Guide.Core.EnumTelas
{
    /// <summary>
    /// Each member has an explicit byte value from 0 to 10, so a cast from any byte outside that
    /// range produces an unnamed value, which the switch below rejects.
    /// </summary>
    public enum EnumControlador : byte
    {
        /// <summary>
        /// byte.MinValue is 0, so Nenhum is also the default value of the enum.
        /// </summary>
        Nenhum = byte.MinValue,
        MarcadorDeCovas = 1,
        MarcadorDeCovasSimulado = 2,
        Irrigacao = 3,
        Transistor = 4,
        PonteH = 5,
        FertilSimulado = 6,
        PulverizacaoSimulado = 7,
        PlantioDeSementesSimulado = 8,
        VeiculoNenhum = 9,
        VeiculoGuia = 10
    }

    public static class EnumControladorExtensions
    {
        /// <summary>
        /// Maps a controller kind to an application type and a controller number.
        /// MarcadorDeCovasSimulado, PonteH and PlantioDeSementesSimulado have no case, so they fall
        /// through to the default and throw.
        /// </summary>
        public static IdentidadeTipoControlador ObterTipoControlador(this EnumControlador controlador)
        {
            // Controller numbers are not unique on their own. For example, Irrigacao and
            // Transistor both map to number 1, but under different application types, so callers
            // must compare the whole identity.
            switch (controlador)
            {
                case EnumControlador.Nenhum:
                    return new IdentidadeTipoControlador(FabricaIdentidadeTipoAplicacao.Teste, 0);
                case EnumControlador.MarcadorDeCovas:
                    return new IdentidadeTipoControlador(FabricaIdentidadeTipoAplicacao.PlantioDeMudas, 2);
                case EnumControlador.Irrigacao:
                    return new IdentidadeTipoControlador(FabricaIdentidadeTipoAplicacao.IrrigacaoDeMudas, 1);
                case EnumControlador.Transistor:
                    return new IdentidadeTipoControlador(FabricaIdentidadeTipoAplicacao.Teste, 1);
                case EnumControlador.FertilSimulado:
                    return new IdentidadeTipoControlador(FabricaIdentidadeTipoAplicacao.Fertil, 5);
                case EnumControlador.VeiculoNenhum:
                    return new IdentidadeTipoControlador(FabricaIdentidadeTipoAplicacao.Veiculo, 0);
                case EnumControlador.VeiculoGuia:
                    return new IdentidadeTipoControlador(FabricaIdentidadeTipoAplicacao.Veiculo, 1);
                case EnumControlador.PulverizacaoSimulado:
                    return new IdentidadeTipoControlador(FabricaIdentidadeTipoAplicacao.Pulverizacao, 2);
                default:
                    // The exception message is the parameter name "controlador", not the offending
                    // value.
                    throw new InvalidOperationException(nameof(controlador));
            }
        }
        public static IdentidadeDispositivoControlando ObterDispositivoControlando(this EnumControlador controlador, IdentidadeDispositivo dispositivo)
        {
            // The type lookup runs before construction, so an unmapped kind throws here without
            // building any identity.
            return new IdentidadeDispositivoControlando(dispositivo, ObterTipoControlador(controlador));
        }
    }
}
