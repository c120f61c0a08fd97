// Stand-in for the device's position-sensor component: it answers the three AlterarSensorPosicao
// requests, keeps per device the source and settings it was last given, and refuses to start on a
// serial port that SerialPortFactory does not list.
using Solribex.Framework.Aplicacao.Messaging;
using Solribex.Framework.Infraestrutura.Native;
using Solribex.Maquina.Embarcado.Componentes.Mensagens.ModuloBasico.SensoresPosicao.Dados;
using Solribex.Maquina.Embarcado.Componentes.Mensagens.ModuloSimulado;
using Solribex.Maquina.Embarcado.Componentes.Mensagens.ModuloSimulado.ModuloBasico;
using Solribex.Maquina.Mensagens.ModuloCapacidade.Dispositivos.Dados;

namespace Solribex.Maquina.Embarcado.Componentes.Mensagens.ModuloBasico.SensoresPosicao.Dados
{
    public enum TipoSensorPosicao
    {
        Gps_GpggaSerial,
        Gps_GprmcSerial,
        Gps_VtgSerial,
        Inclinometro_27_832_Serial,
        Gnss_GpggaSerial,
        Gnss_GphdtSerial,
        Inclinometro_Izer_TipoACmdOrQuerySerial,
        Inclinometro_HyperGuidance_Serial,
        Inclinometro_Answer_Serial_GP3X191224GUIDEVERSION_TANGOTRONZuh,
        Inclinometro_Answer_Serial_GP3X191224GUIDEVERSION_TANGOTRONZuhSem_BOM,
        Inclinometro_Answer_Serial_GP3X191224GUIDEVERSION_TANGOTRONZuhSem_Separador,
        HematitaSerialComRtk,
        AntenaRTK
    }
}

namespace Solribex.Maquina.Embarcado.Componentes.Mensagens.ModuloSimulado
{
    /// <summary>The callers test success under three names; they are one value.</summary>
    public enum AvisosComponenteSimulado
    {
        OK = 0,
        NENHUM = 0,
        SucessoPedidoComandoAlterar = 0,
        PortaSerialNaoEncontrada = 1
    }
}

namespace Solribex.Maquina.Embarcado.Componentes.Mensagens.ModuloSimulado.ModuloBasico
{
    public record AlterarSensorPosicaoArquivo(IdentidadeDispositivo IdentidadeDispositivo, int IntervaloMs,
        string CaminhoArquivo) : IMensagem<AvisosComponenteSimulado>;

    public record AlterarSensorPosicaoFligthGear(IdentidadeDispositivo IdentidadeDispositivo, bool Ativo,
        string Endereco, bool UsarVelocidade) : IMensagem<AvisosComponenteSimulado>;

    public record AlterarSensorPosicaoPrecisoSerial(IdentidadeDispositivo IdentidadeDispositivo, bool Ativo,
        string Porta, uint Baudrate, bool ComCorrecaoRtk, TipoSensorPosicao TipoSensorPosicao)
        : IMensagem<AvisosComponenteSimulado>;
}

namespace Solribex.Maquina.Embarcado.Componentes.ModuloSimulado
{
    public class ComponenteSensorPosicao(SerialPortFactory serialPortFactory)
    {
        private readonly Dictionary<IdentidadeDispositivo, object> configuracoes = new();

        public void Registrar(Bus bus)
        {
            bus.RegisterHandler<AlterarSensorPosicaoArquivo, AvisosComponenteSimulado>((m, _) => Alterar(m.IdentidadeDispositivo, m));
            bus.RegisterHandler<AlterarSensorPosicaoFligthGear, AvisosComponenteSimulado>((m, _) => Alterar(m.IdentidadeDispositivo, m));
            bus.RegisterHandler<AlterarSensorPosicaoPrecisoSerial, AvisosComponenteSimulado>((m, _) =>
                m.Ativo && !serialPortFactory.GetPortNames().Contains(m.Porta)
                    ? Task.FromResult(AvisosComponenteSimulado.PortaSerialNaoEncontrada)
                    : Alterar(m.IdentidadeDispositivo, m));
        }

        /// <summary>The last request the device accepted, or null.</summary>
        public object ObterConfiguracao(IdentidadeDispositivo dispositivo)
        {
            lock (configuracoes) return configuracoes.GetValueOrDefault(dispositivo);
        }

        private Task<AvisosComponenteSimulado> Alterar(IdentidadeDispositivo dispositivo, object configuracao)
        {
            lock (configuracoes) configuracoes[dispositivo] = configuracao;
            return Task.FromResult(AvisosComponenteSimulado.OK);
        }
    }
}
