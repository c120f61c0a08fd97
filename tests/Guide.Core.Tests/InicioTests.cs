/*
 * Checks how controller kinds map to controller type identities and to the device-controlling
 * identity, and that starting the guide vehicle screen sets everything up at once. After the guide
 * screen starts, the position sensor for the host's device is the active FlightGear simulation,
 * the controller exists with section cut on, and its initialization event has fired once for the
 * model's identity. The screen opens on its configuration content and sits on top of the
 * navigation stack.
 */
using Solribex.Maquina.Cadastro.DominioControlador.Mensagens.ModuloBase.TiposAplicacao;
using Solribex.Maquina.Controladores.Guide.Core.EnumTelas;
using Solribex.Maquina.Controladores.Guide.Core.ViewModel.Principal.ModuloVeiculoGuia;
using Solribex.Maquina.Controladores.Mensagens.Controladores.Eventos;
using Solribex.Maquina.Embarcado.Componentes.Mensagens.ModuloSimulado.ModuloBasico;
using Solribex.Maquina.Embarcado.Componentes.ModuloSimulado;
using Solribex.Framework.Aplicacao.Messaging;
using Solribex.Maquina.Mensagens.ModuloControlador.TiposControlador.Dados;

namespace Guide.Core.Tests;

public class InicioTests
{
    [Fact]
    public void ControllerKindMapsToApplicationAndNumberAndUnmappedKindThrows()
    {
        // Irrigacao maps to the seedling irrigation application with controller number 1.
        Assert.Equal(new IdentidadeTipoControlador(FabricaIdentidadeTipoAplicacao.IrrigacaoDeMudas, 1),
            EnumControlador.Irrigacao.ObterTipoControlador());
        // VeiculoNenhum pairs the given device with the vehicle application and number 0, and
        // needs no host.
        var controlando = EnumControlador.VeiculoNenhum.ObterDispositivoControlando(Hospedeiro.Dispositivo);
        Assert.Equal(Hospedeiro.Dispositivo, controlando.IdentidadeDispositivo);
        Assert.Equal(new IdentidadeTipoControlador(FabricaIdentidadeTipoAplicacao.Veiculo, 0), controlando.IdentidadeTipoControlador);

        // A host is needed only for VeiculoGuia, whose expected identity is read from the model
        // after the guide screen has started.
        using var hospedeiro = new Hospedeiro();
        hospedeiro.IniciarGuia();
        Assert.Equal(hospedeiro.Modelo.Identidade, EnumControlador.VeiculoGuia.ObterDispositivoControlando(Hospedeiro.Dispositivo));

        // PonteH has no device-controlling mapping, so asking for one throws
        // InvalidOperationException.
        Assert.Throws<InvalidOperationException>(() => EnumControlador.PonteH.ObterDispositivoControlando(Hospedeiro.Dispositivo));
    }

    [Fact]
    public void GuideScreenStartsSensorAndControllerWithSectionCutOnConfigurationFirst()
    {
        using var hospedeiro = new Hospedeiro();
        var inicializados = new List<ControladorInicializado>();
        // Registered before the screen starts so the event raised during start is caught;
        // Assert.Single below fails if it was raised zero times or more than once.
        hospedeiro.Obter<Bus>().RegisterEventHandler<ControladorInicializado>((e, _) =>
        {
            inicializados.Add(e);
            return Task.CompletedTask;
        });

        var seletor = hospedeiro.IniciarGuia();

        var sensor = Assert.IsType<AlterarSensorPosicaoFligthGear>(
            hospedeiro.Obter<ComponenteSensorPosicao>().ObterConfiguracao(Hospedeiro.Dispositivo));
        Assert.True(sensor.Ativo);
        Assert.NotNull(hospedeiro.Modelo.Controlador);
        Assert.Equal(hospedeiro.Modelo.Identidade, Assert.Single(inicializados).Identidade);
        // Section cut is already on right after start, before any command has run.
        Assert.True(hospedeiro.Modelo.Controlador.StatusControlador.CorteSecao);
        Assert.Equal(EnumTiposDeTelas.Configuracao, seletor.EnumTiposDeTelas);
        Assert.IsType<ConteudoCentralConfiguracaoVeiculoGuiaViewModel>(seletor.ConteudoAtual);
        Assert.Same(seletor, hospedeiro.Navegacao.Topo);
    }
}
