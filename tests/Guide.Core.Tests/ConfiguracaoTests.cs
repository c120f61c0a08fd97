/*
 * Exercises the guide's configuration flow: each test builds a Hospedeiro, usually starts the
 * guide to get its SeletorVeiculoGuia, and drives pages through their commands and the
 * NavigationController. The private helpers store and read the vehicle application parameters
 * through RepositorioDispositivoAplicativoVeiculo on the host's Bus. They also read back the last
 * request that ComponenteSensorPosicao accepted for the host's device, so a test can check what
 * reached the position sensor. Several pages are opened with a command's ExecuteAsync whose task
 * stays pending until the page is left, so the test keeps that task, acts on Navegacao.Topo,
 * presses back or confirm through Executar, and only then awaits it.
 */
using System.Reflection;
using Solribex.Framework.Aplicacao.Messaging;
using Solribex.Maquina.Cadastro.DominioCapacidade.Mensagens.ModuloVeiculo.Aplicativos;
using Solribex.Maquina.Cadastro.DominioCapacidade.Mensagens.ModuloVeiculo.DispositivoAplicativos;
using Solribex.Maquina.Controladores.Guide.Core.ViewModel.Configuracao;
using Solribex.Maquina.Controladores.Guide.Core.ViewModel.Informacao;
using Solribex.Maquina.Controladores.Guide.Core.ViewModel.Principal.ModuloVeiculoGuia;
using Solribex.Maquina.Controladores.Mensagens.DispositivosTrabalhandoPorAplicacao;
using Solribex.Maquina.Controladores.ModeloAplicacao.Veiculo;
using Solribex.Maquina.Embarcado.Componentes.Mensagens.ModuloBasico.SensoresPosicao.Dados;
using Solribex.Maquina.Embarcado.Componentes.Mensagens.ModuloSimulado.ModuloBasico;
using Solribex.Maquina.Embarcado.Componentes.ModuloSimulado;
using Solribex.Maquina.Mensagens.ModuloCapacidade.DispositivosAplicativo;
using Solribex.Maquina.Mensagens.ModuloControlador.Sensores.Dados;
using Solribex.Mathematics.Model.Dimensions.Speed;
using Solribex.Mathematics.Model.Geographic;
using Solribex.Presentation.View;
using Solribex.Presentation.View.UseCase;
using Void = Solribex.Void;

namespace Guide.Core.Tests;

public class ConfiguracaoTests
{
    /// <summary>
    /// Expects the selector to hold exactly one configuration content; Single throws if there is
    /// none or there are several.
    /// </summary>
    private static ConteudoCentralConfiguracaoVeiculoGuiaViewModel Conteudo(SeletorVeiculoGuia seletor) =>
        seletor.ConteudosPrincipais.OfType<ConteudoCentralConfiguracaoVeiculoGuiaViewModel>().Single();

    /// <summary>
    /// Stores the given parameters as the application record of the host's device, so a later setup
    /// or settings page reads them instead of its own values.
    /// </summary>
    private static Task Guardar(Hospedeiro hospedeiro, ParametrosAplicativoVeiculo parametros) =>
        RepositorioDispositivoAplicativoVeiculo.Alterar(hospedeiro.Obter<Bus>(), Hospedeiro.Dispositivo,
            new DispositivoAplicativo<ParametrosAplicativoVeiculo>(Hospedeiro.Dispositivo, parametros));

    /// <summary>
    /// Returns the parameters the repository now holds for the host's device, so a test can compare
    /// them with what a setup or page wrote.
    /// </summary>
    private static async Task<ParametrosAplicativoVeiculo> Guardados(Hospedeiro hospedeiro)
    {
        (await RepositorioDispositivoAplicativoVeiculo.ObterOuInicializar(hospedeiro.Obter<Bus>(), Hospedeiro.Dispositivo,
            Hospedeiro.Dispositivo)).TryGetValue(out var dispositivo, out _);
        return dispositivo.Parametros;
    }

    /// <summary>
    /// Null until one of the three AlterarSensorPosicao requests is accepted for the device, then
    /// the last accepted one of any of the three types. A serial request refused for an unlisted
    /// port leaves the previous value in place, which is why tests check the type with
    /// Assert.IsType.
    /// </summary>
    private static object Sensor(Hospedeiro hospedeiro) =>
        hospedeiro.Obter<ComponenteSensorPosicao>().ObterConfiguracao(Hospedeiro.Dispositivo);

    [Fact]
    public async Task SensorSetupFromFileAndSerialRewritesBaudRateAndFallsBackToDefaults()
    {
        // Both ports the test uses are passed to the host, and the test ends by expecting no
        // dialog at all, so neither the default port nor COM7 may be refused as missing.
        using var hospedeiro = new Hospedeiro("COM7", "dev/ttyHSL1");
        var seletor = hospedeiro.IniciarGuia();

        await seletor.InicializarSetupArquivoVeiculo(hospedeiro.Sessao);
        Assert.IsType<AlterarSensorPosicaoArquivo>(Sensor(hospedeiro));

        // With nothing stored, the serial setup must fall back to dev/ttyHSL1 at 115200 baud with
        // the HematitaSerialComRtk type.
        await seletor.InicializarSetupPortaSerialVeiculo(hospedeiro.Sessao);
        var padrao = Assert.IsType<AlterarSensorPosicaoPrecisoSerial>(Sensor(hospedeiro));
        Assert.Equal(("dev/ttyHSL1", 115200u, TipoSensorPosicao.HematitaSerialComRtk), (padrao.Porta, padrao.Baudrate, padrao.TipoSensorPosicao));

        // The stored port and sensor type are used as given, but the stored 9600 baud is not: the
        // setup sends 115200 and also writes 115200 back into the stored parameters.
        await Guardar(hospedeiro, new() { Porta = "COM7", Baudrate = 9600, TipoAntena = TipoSensorPosicao.Gps_GpggaSerial });
        await seletor.InicializarSetupPortaSerialVeiculo(hospedeiro.Sessao);
        var serial = Assert.IsType<AlterarSensorPosicaoPrecisoSerial>(Sensor(hospedeiro));
        Assert.Equal(("COM7", 115200u, TipoSensorPosicao.Gps_GpggaSerial), (serial.Porta, serial.Baudrate, serial.TipoSensorPosicao));
        Assert.Equal(115200u, (await Guardados(hospedeiro)).Baudrate);
        Assert.Empty(hospedeiro.Obter<MessageDialog>().Mensagens);
    }

    [Fact]
    public async Task SerialSetupOnAPortThatIsNotThereShowsTheError()
    {
        using var hospedeiro = new Hospedeiro();
        var seletor = hospedeiro.IniciarGuia();

        // The host lists no ports, so the sensor refuses the default port; the setup must show
        // this in a dialog, and the awaited call must still complete without an exception.
        await seletor.InicializarSetupPortaSerialVeiculo(hospedeiro.Sessao);

        Assert.Contains(hospedeiro.Obter<MessageDialog>().Mensagens, m => m.Contains("Erro ao iniciar Simulador de Sensor de Posicao Serial"));
    }

    [Fact]
    public async Task ConfigurationContentShowsGpsDataAndOpensEachPage()
    {
        using var hospedeiro = new Hospedeiro();
        var seletor = hospedeiro.IniciarGuia();
        var conteudo = Conteudo(seletor);
        // Reports speed 12, precision 1.5 and 9 satellites for the selected working device before
        // the content is shown; the content must expose them as the strings "12", "1.5" and "9".
        hospedeiro.Obter<MonitorDispositivos>().MonitorDispositivosTrabalhando.Selecionado
            .ReportarPosicao(new StatusSensorPosicao(12, 1.5f, 9, default));

        await hospedeiro.Executar(seletor.ExibirConfiguracao);
        Assert.Equal(("12", "1.5", "9"), (conteudo.VelocidadeGps, conteudo.PrecisaoGps, conteudo.QuantidadeSatelitesGps));

        // Each of these three pages has to return to the selector when its back button runs; this
        // is checked once, after the last page.
        var gps = conteudo.ComandoInformacaoGps.ExecuteAsync(null);
        await hospedeiro.Executar(Assert.IsType<InformacaoDoGpsViewModel>(hospedeiro.Navegacao.Topo).BtnVoltar);
        await gps;
        var sistema = conteudo.ComandoInformacaoDoDispositivo.ExecuteAsync(null);
        await hospedeiro.Executar(Assert.IsType<InformacaoDoSistemaViewModel>(hospedeiro.Navegacao.Topo).BtnVoltar);
        await sistema;
        var configuracaoGps = conteudo.ComandoConfiguracaoDoGps.ExecuteAsync(null);
        await hospedeiro.Executar(Assert.IsType<ConfiguracaoVeiculoGpsViewModel>(hospedeiro.Navegacao.Topo).BtnVoltar);
        await configuracaoGps;
        Assert.Same(seletor, hospedeiro.Navegacao.Topo);

        // Unlike the three pages above, these commands complete while their page stays on top. So
        // the task is awaited first, and each page is then checked and popped by hand. Each page
        // must receive the model's identity as its input.
        foreach (var (comando, pagina) in new (SynchronizedCommand, Type)[]
                 {
                     (conteudo.ComandoVeiculoConfiguracaoDoVeiculo, typeof(ModeloApresentacaoConfiguracaoVeiculo<ModeloAplicacaoControladorVeiculoGuia>)),
                     (conteudo.ComandoVeiculoConfiguracaoImplemento, typeof(ModeloApresentacaoConfiguracaoImplemento)),
                     (conteudo.ComandoVeiculoConfiguracaoDaSecao, typeof(ModeloApresentacaoConfiguracaoSecao)),
                     (conteudo.ComandoVeiculoConfiguracaoBarraDeLuz, typeof(ModeloApresentacaoConfiguracaoBarraDeLuz))
                 })
        {
            await comando.ExecuteAsync(null);
            var aberta = Assert.IsAssignableFrom<PaginaConfiguracaoVeiculo>(hospedeiro.Navegacao.Topo);
            Assert.IsType(pagina, aberta);
            Assert.Equal(hospedeiro.Modelo.Identidade, aberta.Entrada);
            // Popping removes the page from the stack and ends its run, so the next command starts
            // again from the selector.
            await hospedeiro.Navegacao.PopAsync(aberta);
        }
    }

    [Fact]
    public async Task GpsSettingsListPortsLoadSettingsAndConfirmRestartsOnTheNewPort()
    {
        using var hospedeiro = new Hospedeiro("COM7", "COM8");
        // Only the port is stored, yet the page must show it together with 115200 baud and the
        // Inclinometro_27_832_Serial type.
        await Guardar(hospedeiro, new() { Porta = "COM7" });
        var seletor = hospedeiro.IniciarGuia();
        // Kept so that the test can prove confirming replaces the controller with a new instance.
        var controladorAnterior = hospedeiro.Modelo.Controlador;

        var aberta = Conteudo(seletor).ComandoConfiguracaoDoGps.ExecuteAsync(null);
        var pagina = Assert.IsType<ConfiguracaoVeiculoGpsViewModel>(hospedeiro.Navegacao.Topo);
        Assert.Equal(["COM7", "COM8"], pagina.PortasSeriaisDetectadas);
        Assert.Equal(("COM7", 115200u, TipoSensorPosicao.Inclinometro_27_832_Serial),
            (pagina.ParametroNomeDaPortaSerial, pagina.BaundrateSelecionado, pagina.TipoAntenaSelecionado));

        pagina.ParametroNomeDaPortaSerial = "COM8";
        pagina.BaundrateSelecionado = 57600;
        pagina.TipoAntenaSelecionado = TipoSensorPosicao.Gnss_GpggaSerial;
        // Confirming must store all three edited values and restart the serial sensor on COM8.
        // Unlike the setup path, the chosen 57600 baud is kept. Confirming must also build a new
        // controller and return to the selector without any dialog.
        await hospedeiro.Executar(pagina.BtnConfirmar);
        await aberta;

        Assert.Equal(new ParametrosAplicativoVeiculo { Porta = "COM8", Baudrate = 57600, TipoAntena = TipoSensorPosicao.Gnss_GpggaSerial },
            await Guardados(hospedeiro));
        var sensor = Assert.IsType<AlterarSensorPosicaoPrecisoSerial>(Sensor(hospedeiro));
        Assert.Equal((true, "COM8", 57600u), (sensor.Ativo, sensor.Porta, sensor.Baudrate));
        Assert.NotNull(hospedeiro.Modelo.Controlador);
        Assert.NotSame(controladorAnterior, hospedeiro.Modelo.Controlador);
        Assert.Empty(hospedeiro.Obter<MessageDialog>().Mensagens);
        Assert.Same(seletor, hospedeiro.Navegacao.Topo);
    }

    [Fact]
    public async Task GpsSettingsWithNoPortsOfferDefaultsAndConfirmOnAMissingPortShowsTheError()
    {
        using var hospedeiro = new Hospedeiro();
        var seletor = hospedeiro.IniciarGuia();

        var aberta = Conteudo(seletor).ComandoConfiguracaoDoGps.ExecuteAsync(null);
        var pagina = Assert.IsType<ConfiguracaoVeiculoGpsViewModel>(hospedeiro.Navegacao.Topo);
        // With no ports listed, the page warns and offers instead a fixed list of five names,
        // which must appear in this order.
        Assert.Contains(hospedeiro.Obter<MessageDialog>().Mensagens, m => m.Contains("Nenhum porta encontrada"));
        Assert.Equal(["/dev/cu.usbserial-14410", "COM1", "COM2", "dev/ttyHSL0", "dev/ttyHSL1"], pagina.PortasSeriaisDetectadas);

        // COM1 is offered but not listed as present, so confirming still stores it, the sensor
        // refuses it, and the page reports the error while still returning to the selector.
        pagina.ParametroNomeDaPortaSerial = "COM1";
        await hospedeiro.Executar(pagina.BtnConfirmar);
        await aberta;

        Assert.Equal("COM1", (await Guardados(hospedeiro)).Porta);
        Assert.Contains(hospedeiro.Obter<MessageDialog>().Mensagens, m => m.Contains("Erro ao Inicializar a porta Serial"));
        Assert.Same(seletor, hospedeiro.Navegacao.Topo);
    }

    [Fact]
    public async Task GpsInfoShowsSpeedAndTracksReportedPositionsUntilBack()
    {
        using var hospedeiro = new Hospedeiro();
        var seletor = hospedeiro.IniciarGuia();
        var dispositivo = hospedeiro.Obter<MonitorDispositivos>().MonitorDispositivosTrabalhando.Selecionado;
        var aberta = Conteudo(seletor).ComandoInformacaoGps.ExecuteAsync(null);
        var pagina = Assert.IsType<InformacaoDoGpsViewModel>(hospedeiro.Navegacao.Topo);

        // A speed of 0.6 km/h must be shown as 0, while 12.5 km/h must be shown unchanged.
        hospedeiro.Modelo.Sensores = new SensoresVeiculo(new KilometrePerHour(0.6f));
        Assert.Equal(0, pagina.VelocidadeVisivel);
        hospedeiro.Modelo.Sensores = new SensoresVeiculo(new KilometrePerHour(12.5f));
        Assert.Equal(12.5f, pagina.VelocidadeVisivel);

        // After PopulateTargetData, the first reported position sets UpdateCenter and the second
        // clears it; both positions must be kept in order for drawing.
        pagina.PopulateTargetData();
        dispositivo.ReportarPosicao(new StatusSensorPosicao(1, 1, 9, new Position2D(1, 1)));
        Assert.True(pagina.UpdateCenter);
        dispositivo.ReportarPosicao(new StatusSensorPosicao(1, 1, 9, new Position2D(2, 2)));
        Assert.False(pagina.UpdateCenter);
        Assert.Equal([new Position2D(1, 1), new Position2D(2, 2)], pagina.PositionsToDrawList);

        await hospedeiro.Executar(pagina.BtnVoltar);
        await aberta;
        // This report comes after the page was left, so it must not reach the page: its list has
        // to stay at two positions.
        dispositivo.ReportarPosicao(new StatusSensorPosicao(1, 1, 9, new Position2D(3, 3)));
        Assert.Equal(2, pagina.PositionsToDrawList.Count);
        Assert.Same(seletor, hospedeiro.Navegacao.Topo);
        // A field-like event keeps its handlers in a private field of the same name, read here by
        // reflection. It is null when there are no handlers, hence the empty fallback. The page
        // must have no handler left on the device.
        var ouvintes = (Delegate)typeof(DispositivoTrabalhando)
            .GetField(nameof(DispositivoTrabalhando.PropertyChanged), BindingFlags.Instance | BindingFlags.NonPublic)!.GetValue(dispositivo);
        Assert.DoesNotContain(pagina, ouvintes?.GetInvocationList().Select(d => d.Target) ?? []);
    }

    [Fact]
    public async Task GpsInfoGoesBackWhenNoDeviceIsSelected()
    {
        using var hospedeiro = new Hospedeiro();
        // Pushed directly, without IniciarGuia; back must still end the page's run and leave the
        // navigation stack empty.
        var aberta = hospedeiro.Navegacao.PushAsync(hospedeiro.Obter<PresenterBase<InformacaoDoGpsViewModel, Void, Void>>());

        await hospedeiro.Executar(Assert.IsType<InformacaoDoGpsViewModel>(hospedeiro.Navegacao.Topo).BtnVoltar);
        await aberta;

        Assert.Empty(hospedeiro.Navegacao.Paginas);
    }
}
