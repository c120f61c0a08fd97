/*
 * Drives the no-vehicle screen through its navigation and sensor setup. The screen opens on
 * operation and switches central content for navigation, report, operation and configuration, and
 * the GPS and system info pages it opens close back to it before the menu button empties the
 * stack. File, FlightGear and serial sensor setup each answer true with a session and leave the
 * matching configuration for the host's device; a null session answers false. Serial setup with no
 * port names answers false and posts an error message.
 */
using Solribex.Maquina.Controladores.Guide.Core.EnumTelas;
using Solribex.Maquina.Controladores.Guide.Core.ViewModel.Informacao;
using Solribex.Maquina.Controladores.Guide.Core.ViewModel.Principal.ModuloVeiculoNenhum;
using Solribex.Maquina.Embarcado.Componentes.Mensagens.ModuloBasico.SensoresPosicao.Dados;
using Solribex.Maquina.Embarcado.Componentes.Mensagens.ModuloSimulado.ModuloBasico;
using Solribex.Maquina.Embarcado.Componentes.ModuloSimulado;
using Solribex.Presentation.View;

namespace Guide.Core.Tests;

public class NenhumTests
{
    [Fact]
    public async Task NoVehicleScreenSwitchesContentsOpensInfoPagesAndGoesBack()
    {
        using var hospedeiro = new Hospedeiro();
        var seletor = hospedeiro.Iniciar<SeletorVeiculoNenhum>();
        Assert.Equal(EnumTiposDeTelas.Operacao, seletor.EnumTiposDeTelas);
        Assert.IsType<ConteudoCentralOperacaoVeiculoNenhumViewModel>(seletor.ConteudoAtual);

        // Only the content type is checked here; the screen kind is checked after the report,
        // operation and configuration switches.
        await hospedeiro.Executar(seletor.ExibirNavegacao);
        Assert.IsType<ConteudoCentralNavegacaoVeiculoNenhumViewModel>(seletor.ConteudoAtual);
        await hospedeiro.Executar(seletor.ExibirRelatorio);
        Assert.Equal(EnumTiposDeTelas.Relatorio, seletor.EnumTiposDeTelas);
        Assert.IsType<ConteudoCentralRelatorioVeiculoNenhumViewModel>(seletor.ConteudoAtual);
        await hospedeiro.Executar(seletor.ExibirOperacao);
        Assert.IsType<ConteudoCentralOperacaoVeiculoNenhumViewModel>(seletor.ConteudoAtual);
        await hospedeiro.Executar(seletor.ExibirConfiguracao);
        Assert.Equal(EnumTiposDeTelas.Configuracao, seletor.EnumTiposDeTelas);
        var configuracao = Assert.IsType<ConteudoCentralConfiguracaoVeiculoNenhumViewModel>(seletor.ConteudoAtual);

        // The command is started without awaiting and awaited only after the info page it opened
        // has been closed with its back button.
        var gps = configuracao.ComandoInformacaoGps.ExecuteAsync(null);
        await hospedeiro.Executar(Assert.IsType<InformacaoDoGpsViewModel>(hospedeiro.Navegacao.Topo).BtnVoltar);
        await gps;
        var sistema = configuracao.ComandoInformacaoDoDispositivo.ExecuteAsync(null);
        await hospedeiro.Executar(Assert.IsType<InformacaoDoSistemaViewModel>(hospedeiro.Navegacao.Topo).BtnVoltar);
        await sistema;
        // With both info pages closed, the selector is again the top page.
        Assert.Same(seletor, hospedeiro.Navegacao.Topo);

        // Going back to the menu removes the selector too, leaving the stack empty.
        await hospedeiro.Executar(seletor.BotaoVoltarMenu);
        Assert.Empty(hospedeiro.Navegacao.Paginas);
    }

    [Fact]
    public async Task NoVehicleSensorSetupAnswersWhetherTheSensorAccepted()
    {
        // One port name is supplied, so serial setup has a port to choose; the assertion below
        // shows it takes that name with the AntenaRTK sensor type.
        using var hospedeiro = new Hospedeiro("dev/ttyHSL1");
        var seletor = hospedeiro.Iniciar<SeletorVeiculoNenhum>();
        var componente = hospedeiro.Obter<ComponenteSensorPosicao>();

        Assert.True(await seletor.InicializarSetupArquivoVeiculo(hospedeiro.Sessao));
        Assert.IsType<AlterarSensorPosicaoArquivo>(componente.ObterConfiguracao(Hospedeiro.Dispositivo));
        Assert.True(await seletor.InicializarSetupFlightGearVeiculo(hospedeiro.Sessao));
        Assert.IsType<AlterarSensorPosicaoFligthGear>(componente.ObterConfiguracao(Hospedeiro.Dispositivo));
        Assert.True(await seletor.InicializarSetupPortaSerialVeiculo(hospedeiro.Sessao));
        var serial = Assert.IsType<AlterarSensorPosicaoPrecisoSerial>(componente.ObterConfiguracao(Hospedeiro.Dispositivo));
        // The tuple compares port and sensor type in one assertion.
        Assert.Equal(("dev/ttyHSL1", TipoSensorPosicao.AntenaRTK), (serial.Porta, serial.TipoSensorPosicao));

        // A null session answers false; the empty dialog list shows that neither this case nor the
        // successful setups posted any message.
        Assert.False(await seletor.InicializarSetupFlightGearVeiculo(null));
        Assert.Empty(hospedeiro.Obter<MessageDialog>().Mensagens);
    }

    [Fact]
    public async Task NoVehicleSerialSetupOnAMissingPortAnswersFalseWithTheError()
    {
        // No port names are given, so the factory lists none and serial setup has no port to open.
        using var hospedeiro = new Hospedeiro();
        var seletor = hospedeiro.Iniciar<SeletorVeiculoNenhum>();

        Assert.False(await seletor.InicializarSetupPortaSerialVeiculo(hospedeiro.Sessao));
        // Matches by substring, so extra detail in the message text does not fail the test.
        Assert.Contains(hospedeiro.Obter<MessageDialog>().Mensagens, m => m.Contains("Erro ao iniciar Simulador de Sensor de Posicao Serial"));
    }
}
