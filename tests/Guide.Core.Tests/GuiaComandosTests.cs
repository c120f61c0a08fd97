/*
 * Drives the guide screen's commands through the test host and checks their effect on the vehicle
 * model, the controller, the navigation stack and the bus. Tests report a position through the
 * selected working device and press buttons. For presses that raise a system notice, they pass the
 * answer to the host so the command can finish. Some tests publish bus events or register
 * handlers, to check what the screen sends and how it reacts to controller, session and border
 * events. Timer-driven changes are awaited on a condition with the host's Esperar helper.
 */
using Solribex.Aplicacao.Login.Apresentacao.AvisoSistema;
using Solribex.Aplicacao.Login.Apresentacao.GerenciamentoTrabalho.PainelDeControle;
using Solribex.Aplicacao.Login.Apresentacao.Login.PainelDeControle;
using Solribex.Framework.Aplicacao.Messaging;
using Solribex.Maquina.Cadastro.DominioOperacao.Mensagens;
using Solribex.Maquina.Controladores.Guide.Core.EnumTelas;
using Solribex.Maquina.Controladores.Guide.Core.ViewModel.Principal.ModuloVeiculoGuia;
using Solribex.Maquina.Controladores.Mensagens.Controladores.Eventos;
using Solribex.Maquina.Controladores.Mensagens.DispositivosTrabalhandoPorAplicacao;
using Solribex.Maquina.Controladores.Mensagens.Veiculo.Eventos;
using Solribex.Maquina.Controladores.ModeloAplicacao.Veiculo;
using Solribex.Maquina.Mensagens.ModuloOperacao.SessoesDeTrabalho.Dados;
using Solribex.Maquina.Mensagens.ModuloOperacao.SessoesDoDispositivo.Eventos;
using Solribex.Maquina.Mensagens.ModuloTrabalho.Trabalhos.Dados;
using Solribex.Mathematics.Model.Dimensions.Length;
using Solribex.Mathematics.Model.Geographic;
using Solribex.Presentation.View;

namespace Guide.Core.Tests;

public class GuiaComandosTests
{
    /// <summary>
    /// Finds the single navigation content; Single throws if the screen holds none or several.
    /// </summary>
    private static ConteudoCentralNavegacaoVeiculoGuiaViewModel Navegacao(SeletorVeiculoGuia seletor) =>
        seletor.ConteudosPrincipais.OfType<ConteudoCentralNavegacaoVeiculoGuiaViewModel>().Single();

    /// <summary>
    /// Reports a sensor status carrying the given position through the selected working device; the
    /// commands under test then take it as the vehicle's current place, and the other status values
    /// are the same in every call.
    /// </summary>
    private static void Posicionar(Hospedeiro hospedeiro, double x, double y) =>
        hospedeiro.Obter<MonitorDispositivos>().MonitorDispositivosTrabalhando.Selecionado
            .ReportarPosicao(new StatusSensorPosicao(10, 1, 9, new Position2D(x, y)));

    [Fact]
    public async Task ScreenSwitchesBetweenItsFourContents()
    {
        using var hospedeiro = new Hospedeiro();
        var seletor = hospedeiro.IniciarGuia();

        // Operation, navigation, report and configuration can be selected in turn; showing
        // navigation also sets the model's navigation mode and redraw flag.
        await hospedeiro.Executar(seletor.ExibirOperacao);
        Assert.Equal(EnumTiposDeTelas.Operacao, seletor.EnumTiposDeTelas);
        Assert.IsType<ConteudoCentralOperacaoVeiculoGuiaViewModel>(seletor.ConteudoAtual);

        await hospedeiro.Executar(seletor.ExibirNavegacao);
        Assert.Equal(EnumTiposDeTelas.Navegacao, seletor.EnumTiposDeTelas);
        Assert.Same(Navegacao(seletor), seletor.ConteudoAtual);
        Assert.True(hospedeiro.Modelo.NavigationMode);
        Assert.True(hospedeiro.Modelo.InvalidateDrawBoolean);

        await hospedeiro.Executar(seletor.ExibirRelatorio);
        Assert.IsType<ConteudoCentralRelatorioVeiculoGuiaViewModel>(seletor.ConteudoAtual);

        await hospedeiro.Executar(seletor.ExibirConfiguracao);
        Assert.Equal(EnumTiposDeTelas.Configuracao, seletor.EnumTiposDeTelas);
    }

    [Fact]
    public async Task LineTypesFreeCurveRealignByTimerAndReadjust()
    {
        using var hospedeiro = new Hospedeiro();
        var seletor = hospedeiro.IniciarGuia();
        // Position (4, 5) is reported so the readjust press below can be checked against it.
        Posicionar(hospedeiro, 4, 5);

        // Each line-type button sets the model's line type at once.
        await hospedeiro.Executar(seletor.BotaoCurvaAB);
        Assert.Equal(TipoDeLinha.CurvaAb, hospedeiro.Modelo.TipoDeLinha);
        await hospedeiro.Executar(seletor.BotaoCurvaLivre);
        Assert.Equal(TipoDeLinha.CurvaLivre, hospedeiro.Modelo.TipoDeLinha);
        await hospedeiro.Executar(seletor.BotaoRetaAB);
        Assert.Equal(TipoDeLinha.RetaAb, hospedeiro.Modelo.TipoDeLinha);

        // Recording a free curve stores one saved line.
        await hospedeiro.Executar(seletor.BotaoGravarCurvaLivre);
        Assert.Single(hospedeiro.Modelo.LinhasAbGuardadas);

        // Each realign menu is closed by its own timer, though the other menu opens in between.
        await hospedeiro.Executar(seletor.BotaoRealinhar);
        await hospedeiro.Executar(seletor.BotaoRealinharBordadura);
        Assert.True(Navegacao(seletor).MenuRealinhamento && Navegacao(seletor).MenuRealinhamentoBordadura);
        // Both menus are open together, and the wait ends only once each has been closed.
        await Hospedeiro.Esperar(() => !Navegacao(seletor).MenuRealinhamento && !Navegacao(seletor).MenuRealinhamentoBordadura);

        // Readjusting takes the last reported position as the alignment position.
        await hospedeiro.Executar(seletor.BotaoReajustar);
        Assert.Equal(new Position2D(4, 5), hospedeiro.Modelo.PosicaoAlinhamento);
    }

    [Fact]
    public async Task SecondPointAsksBeforeMarkingAgainAndOnlySimMarks()
    {
        using var hospedeiro = new Hospedeiro();
        var seletor = hospedeiro.IniciarGuia();
        Posicionar(hospedeiro, 1, 1);

        // The first A and B are marked without asking, and the B press stores a line from them.
        await hospedeiro.Executar(seletor.BotaoPontoA);
        Assert.Equal(new Position2D(1, 1), hospedeiro.Modelo.PontoA);
        Posicionar(hospedeiro, 2, 2);
        await hospedeiro.Executar(seletor.BotaoPontoB);
        Assert.Single(hospedeiro.Modelo.LinhasAbGuardadas);

        Posicionar(hospedeiro, 3, 3);
        // Pressing A again with a point already set asks first; answering Não keeps the old point.
        await hospedeiro.Executar(seletor.BotaoPontoA, OpcoesAvisoSistema.Nao);
        Assert.Equal(new Position2D(1, 1), hospedeiro.Modelo.PontoA);

        // The command is started without awaiting so the notice can be read while it waits; it is
        // awaited after Sim is pressed and then leaves A at the new position.
        var execucao = ((SynchronizedCommand)seletor.BotaoPontoA).ExecuteAsync(null);
        var aviso = Assert.IsType<ModeloApresentacaoAvisoSistema>(hospedeiro.Navegacao.Topo);
        Assert.Equal("Deseja fazer uma nova marcação de Ponto A", aviso.Entrada.Mensagem);
        await aviso.ComandoSim.ExecuteAsync(null);
        await execucao;
        Assert.Equal(new Position2D(3, 3), hospedeiro.Modelo.PontoA);

        // A confirmed new point A lets the next B be marked without asking.
        await hospedeiro.Executar(seletor.BotaoPontoB);
        Assert.Equal(new Position2D(3, 3), hospedeiro.Modelo.PontoB);
        // The second B press asks, and after Sim three saved lines exist.
        await hospedeiro.Executar(seletor.BotaoPontoB, OpcoesAvisoSistema.Sim);
        Assert.Equal(3, hospedeiro.Modelo.LinhasAbGuardadas.Count);
    }

    [Fact]
    public async Task BorderStartsAsksToFinishAndControllerEventClearsIt()
    {
        using var hospedeiro = new Hospedeiro();
        var seletor = hospedeiro.IniciarGuia();
        // Collects every border-created event published on the bus.
        var criadas = new List<EventoVeiculoBordaduraCriada>();
        hospedeiro.Obter<Bus>().RegisterEventHandler<EventoVeiculoBordaduraCriada>((e, _) =>
        {
            criadas.Add(e);
            return Task.CompletedTask;
        });

        // The first press starts a border; pressing while one is being created asks whether to
        // finish it, where Não leaves it running and Sim ends it and publishes one event saying
        // the border was created.
        await hospedeiro.Executar(seletor.BotaoCriarBordadura);
        Assert.True(hospedeiro.Modelo.CriandoBordadura);
        await hospedeiro.Executar(seletor.BotaoCriarBordadura, OpcoesAvisoSistema.Nao);
        Assert.True(hospedeiro.Modelo.CriandoBordadura);
        await hospedeiro.Executar(seletor.BotaoCriarBordadura, OpcoesAvisoSistema.Sim);
        Assert.False(hospedeiro.Modelo.CriandoBordadura);
        Assert.True(Assert.Single(criadas).BordaduraCriada);

        // A border the controller reports as created lets the next press start a new one at once.
        await hospedeiro.Executar(seletor.BotaoCriarBordadura);
        // The controller's event is published between the two presses; the second press then
        // leaves the screen on top with no notice.
        await hospedeiro.Obter<Bus>().Publish(new EventoVeiculoBordaduraCriada(true));
        await hospedeiro.Executar(seletor.BotaoCriarBordadura);
        Assert.Same(seletor, hospedeiro.Navegacao.Topo);

        // Show/hide flips the border's visibility on each press, and the margin button has its own
        // flag.
        await hospedeiro.Executar(seletor.BotaoMostrarOcultarBordadura);
        Assert.True(hospedeiro.Modelo.BordaduraVisivel);
        await hospedeiro.Executar(seletor.BotaoMostrarOcultarBordadura);
        Assert.False(hospedeiro.Modelo.BordaduraVisivel);
        await hospedeiro.Executar(seletor.BotaoMostrarOcultarMargemBordadura);
        Assert.True(hospedeiro.Modelo.MargemBordaduraVisivel);
    }

    [Fact]
    public async Task FlagIsMarkedAtThePositionAndTheViewsCommandsShowAndToggleIt()
    {
        using var hospedeiro = new Hospedeiro();
        var seletor = hospedeiro.IniciarGuia();
        Posicionar(hospedeiro, 6, 7);
        // The map view hands in its show and toggle commands.
        var chamadas = new List<string>();
        // The commands are plain recorders, so the test can see that each runs once and in which
        // order.
        Navegacao(seletor).ComandoExibirBandeira = new SynchronizedCommand(() => chamadas.Add("exibir"));
        Navegacao(seletor).ComandoOcultarExibirBandeira = new SynchronizedCommand(() => chamadas.Add("alternar"));

        // Creating a flag stores the reported position and calls the show command; the hide/show
        // button calls the toggle command.
        await hospedeiro.Executar(seletor.BotaoCriarBandeira);
        await hospedeiro.Executar(seletor.BotaoOcultarExibirBandeira);

        Assert.Equal(new Position2D(6, 7), Assert.Single(hospedeiro.Modelo.Bandeiras));
        Assert.Equal(["exibir", "alternar"], chamadas);
    }

    [Fact]
    public async Task SectionCutFollowsControllerStateAndManoeuvreMenuToggles()
    {
        using var hospedeiro = new Hospedeiro();
        var seletor = hospedeiro.IniciarGuia();
        // The status object is read once and checked after each press, so the presses are seen
        // changing it in place.
        var status = hospedeiro.Modelo.Controlador.StatusControlador;

        // Automatic while the cut is already on changes nothing.
        await hospedeiro.Executar(seletor.BotaoCorteAutomatico);
        Assert.True(status.CorteSecao);

        // Manual turns the cut off and opens the section-cut menu; automatic turns it back on and
        // closes the menu.
        await hospedeiro.Executar(seletor.BotaoCorteManual);
        Assert.False(status.CorteSecao);
        Assert.True(Navegacao(seletor).MenuCorteSecao);

        await hospedeiro.Executar(seletor.BotaoCorteAutomatico);
        Assert.True(status.CorteSecao);
        Assert.False(Navegacao(seletor).MenuCorteSecao);

        // The manoeuvre button opens its menu on one press and closes it on the next.
        await hospedeiro.Executar(seletor.BotaoManobra);
        Assert.True(Navegacao(seletor).MenuManobra);
        await hospedeiro.Executar(seletor.BotaoManobra);
        Assert.False(Navegacao(seletor).MenuManobra);
    }

    [Fact]
    public async Task CompassOpensAndClosesDroppingTheAngle()
    {
        using var hospedeiro = new Hospedeiro();
        var seletor = hospedeiro.IniciarGuia();
        // An angle is set first so the close can be seen to leave no saved angle.
        hospedeiro.Modelo.TiroRetoAngle = 30;

        // The first press opens both the menu and the model's compass flag; the second closes
        // both.
        await hospedeiro.Executar(seletor.BotaoBussola);
        Assert.True(Navegacao(seletor).MenuBussola);
        Assert.True(hospedeiro.Modelo.BussolaAberta);

        await hospedeiro.Executar(seletor.BotaoBussola);
        Assert.False(Navegacao(seletor).MenuBussola);
        Assert.False(hospedeiro.Modelo.BussolaAberta);
        Assert.Null(hospedeiro.Modelo.AnguloTiroRetoGuardado);
    }

    [Fact]
    public async Task ImportsAndPowerReachTheController()
    {
        using var hospedeiro = new Hospedeiro();
        var seletor = hospedeiro.IniciarGuia();

        // Importing lines adds one saved line, importing the border marks it imported, and power
        // turns the controller off.
        await hospedeiro.Executar(seletor.BotaoImportarLinhas);
        await hospedeiro.Executar(seletor.BotaoImportarBordadura);
        await hospedeiro.Executar(seletor.BotaoPower);

        Assert.Single(hospedeiro.Modelo.LinhasAbGuardadas);
        Assert.True(hospedeiro.Modelo.BordaduraImportada);
        Assert.False(hospedeiro.Modelo.Controlador.StatusControlador.Ligado);
    }

    [Fact]
    public async Task ExitAnsweredNoKeepsRunning()
    {
        using var hospedeiro = new Hospedeiro();
        var seletor = hospedeiro.IniciarGuia();
        // The dialog is set to answer No to the exit question.
        hospedeiro.Obter<MessageDialog>().RespostaPergunta = MessageDialogResult.No;

        // After No, the question was shown, the controller remains and the screen stays on top.
        await hospedeiro.Executar(seletor.Sair);

        Assert.Contains(hospedeiro.Obter<MessageDialog>().Mensagens, m => m.Contains("Deseja sair da aplicação?"));
        Assert.NotNull(hospedeiro.Modelo.Controlador);
        Assert.Same(seletor, hospedeiro.Navegacao.Topo);
    }

    [Theory]
    [InlineData(OpcoesCicloDeVidaGerenciamentoTrabalho.NomeUsuario, true)]
    [InlineData(OpcoesCicloDeVidaGerenciamentoTrabalho.SelecionarTrabalho, false)]
    public async Task WorkManagementStopsControllerAndUserNameEndsLogin(OpcoesCicloDeVidaGerenciamentoTrabalho opcao, bool loginEncerrado)
    {
        using var hospedeiro = new Hospedeiro();
        var seletor = hospedeiro.IniciarGuia();

        // Opening work management clears the controller and pushes the management page.
        await hospedeiro.Executar(seletor.ExibirTrabalho);
        Assert.Null(hospedeiro.Modelo.Controlador);
        var gerenciamento = Assert.IsType<ModeloApresentacaoGerenciamentoTrabalho>(hospedeiro.Navegacao.Topo);

        await gerenciamento.Selecionar(opcao);

        // Only the user-name option ends the login lifecycle, awaited here with Esperar; both
        // options bring the screen back on top.
        if (loginEncerrado) await Hospedeiro.Esperar(() => hospedeiro.Obter<CicloDeVidaLogin>().Encerrado);
        else Assert.False(hospedeiro.Obter<CicloDeVidaLogin>().Encerrado);
        Assert.Same(seletor, hospedeiro.Navegacao.Topo);
    }

    [Fact]
    public async Task InitialisedControllerLoadsWorkOnlyWhenNoneIsSelected()
    {
        using var hospedeiro = new Hospedeiro();
        var trabalho = new Trabalho(new IdentidadeTrabalho(1), new Contorno([]));
        // A work stored before the screen starts becomes the selected work on start.
        hospedeiro.Obter<RepositorioOperacao>().AdicionarTrabalho(Hospedeiro.Dispositivo, trabalho);

        hospedeiro.IniciarGuia();
        Assert.Same(trabalho, hospedeiro.Modelo.TrabalhoSelecionado);

        var escolhido = new Trabalho(new IdentidadeTrabalho(2), new Contorno([]));
        // Once a work is selected, a later controller-initialised event for this vehicle leaves it
        // unchanged.
        hospedeiro.Modelo.TrabalhoSelecionado = escolhido;
        await hospedeiro.Obter<Bus>().Publish(new ControladorInicializado(hospedeiro.Modelo.Identidade));
        Assert.Same(escolhido, hospedeiro.Modelo.TrabalhoSelecionado);
    }

    [Fact]
    public async Task SessionChangeRestartsTheControllerOnTheNewSections()
    {
        using var hospedeiro = new Hospedeiro();
        hospedeiro.IniciarGuia();
        var anterior = hospedeiro.Modelo.Controlador;

        // Publishing a changed session with one new section gives a new controller whose
        // configuration holds that same section object.
        var secao = new SessaoDeTrabalhoSecao(new Metre(4));
        await hospedeiro.Obter<Bus>().Publish(new SessaoDoDispositivoAlterada(hospedeiro.Sessao with { SessaoDeTrabalho = new([secao]) }));

        Assert.NotSame(anterior, hospedeiro.Modelo.Controlador);
        Assert.Same(secao, Assert.Single(hospedeiro.Modelo.Controlador.ConfiguracaoControlador.SessaoDeTrabalho.Secoes));
    }
}
