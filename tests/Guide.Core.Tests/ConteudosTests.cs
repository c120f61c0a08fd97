/*
 * Exercises the guide screen's central contents and pop-ups through a test host that starts the
 * screen, runs its commands, resolves services and exposes the navigation stack and the vehicle
 * model. Each test builds its own host. It then changes the model, the device monitor's
 * collections or the operation repository, and reads the view models to check what they show or
 * what they wrote back to the model. The pop-up tests push pages, press their buttons and check
 * that the screen is back on top of the stack. The report tests await the six telemetry fetches
 * together and compare geometry after rounding.
 */
using Solribex.Maquina.Cadastro.DominioOperacao.Mensagens;
using Solribex.Maquina.Cadastro.DominioOperacao.Mensagens.ApontamentosAlarme;
using Solribex.Maquina.Cadastro.DominioOperacao.Mensagens.ApontamentosAlarmeResumido;
using Solribex.Maquina.Cadastro.DominioOperacao.Mensagens.TelemetriasContinua;
using Solribex.Maquina.Cadastro.DominioOperacao.Mensagens.TelemetriasContinuaResumida;
using Solribex.Maquina.Controladores.Guide.Core.ViewModel.PopUp.AlarmesPopUp;
using Solribex.Maquina.Controladores.Guide.Core.ViewModel.PopUp.AvisosPopUp;
using Solribex.Maquina.Controladores.Guide.Core.ViewModel.PopUp.ListaDeLinhasPopUp;
using Solribex.Maquina.Controladores.Guide.Core.ViewModel.Principal.ModuloVeiculoGuia;
using Solribex.Maquina.Controladores.Mensagens.DispositivosTrabalhandoPorAplicacao;
using Solribex.Maquina.Mensagens.ModuloControlador.Sensores.Dados;
using Solribex.Maquina.Mensagens.ModuloOperacao.ApontamentosAlarme.Dados;
using Solribex.Maquina.Mensagens.ModuloOperacao.ApontamentosAlarmeResumido.Dados;
using Solribex.Maquina.Mensagens.ModuloOperacao.TelemetriasContinua.Dados;
using Solribex.Maquina.Mensagens.ModuloOperacao.TelemetriasContinuaResumida.Dados;
using Solribex.Maquina.Mensagens.ModuloOperacao.TelemetriasIntermitente.Dados;
using Solribex.Maquina.Mensagens.ModuloOperacao.TelemetriasIntermitenteResumida.Dados;
using Solribex.Maquina.Mensagens.ModuloOperacao.TelemetriasPontual.Dados;
using Solribex.Maquina.Mensagens.ModuloOperacao.TelemetriasPontualResumida.Dados;
using Solribex.Maquina.Mensagens.ModuloTrabalho.Trabalhos.Dados;
using Solribex.Mathematics.Model.Dimensions.Angle;
using Solribex.Mathematics.Model.Dimensions.Speed;
using Solribex.Mathematics.Model.Dimensions.Time;
using Solribex.Mathematics.Model.GeoMapping;
using Solribex.Mathematics.Model.Geographic;
using Solribex.Presentation.View;
using Solribex.Presentation.View.UseCase;
using Void = Solribex.Void;

namespace Guide.Core.Tests;

public class ConteudosTests
{
    /// <summary>
    /// Shared work whose contour is given in radians; the report test expects the same corners back
    /// in degrees, so (π/2, π/4) becomes (90, 45).
    /// </summary>
    private static readonly Trabalho Trabalho =
        new(new IdentidadeTrabalho(3), new Contorno([new(0, 0), new(Math.PI / 2, 0), new(Math.PI / 2, Math.PI / 4)]));

    /// <summary>
    /// Picks the only main content of type T; Single throws when the screen holds none or more than
    /// one, which fails the test at once.
    /// </summary>
    private static T Conteudo<T>(SeletorVeiculoGuia seletor) => seletor.ConteudosPrincipais.OfType<T>().Single();

    /// <summary>
    /// Builds an alarm record for the given code with a fixed time and position (1, 2), so tests
    /// vary only the code and can check the position the operation list shows.
    /// </summary>
    private static ApontamentoAlarme Alarme(int codigo) =>
        new(new IdentidadeApontamentoAlarme(new DateTime(2026, 1, 1), new IdentidadeAlarme(codigo)), new Position2D(1, 2));

    [Fact]
    public async Task SavedLinesPopUpListsDeletesSelectsAndCloses()
    {
        using var hospedeiro = new Hospedeiro();
        var seletor = hospedeiro.IniciarGuia();
        await hospedeiro.Executar(seletor.BotaoGravarCurvaLivre);
        await hospedeiro.Executar(seletor.BotaoGravarCurvaLivre);
        // Two free-curve recordings give two saved lines, which the manage pop-up is expected to
        // list in that order.
        var (primeira, segunda) = (hospedeiro.Modelo.LinhasAbGuardadas[0], hospedeiro.Modelo.LinhasAbGuardadas[1]);

        await hospedeiro.Executar(seletor.BotaoGerenciarAB);
        var popUp = Assert.IsType<PaginaListaDeLinhasABPopUpViewModel>(hospedeiro.Navegacao.Topo);
        Assert.Equal([primeira, segunda], popUp.TipoDeLinhasAB);

        // Deleting the first line removes it from the pop-up; adding it straight back to the
        // model's list afterwards checks that the pop-up's list does not pick that addition up.
        popUp.ApagarLinhaCurvaSelecionadaGerenciarAb(primeira);
        hospedeiro.Modelo.LinhasAbGuardadas.Add(primeira);
        Assert.Equal([segunda], popUp.TipoDeLinhasAB);

        // Selecting a line paints it on the model and also closes the pop-up, leaving the screen
        // on top.
        popUp.LinhaSelecionadaABPopUp(segunda);
        Assert.Equal(segunda, hospedeiro.Modelo.LinhaAbPintada);
        Assert.Same(seletor, hospedeiro.Navegacao.Topo);

        // The same pop-up instance comes back on top, as the Same check below shows; a null
        // argument leaves it open, while the string closes it.
        await hospedeiro.Executar(seletor.BotaoGerenciarAB);
        popUp.FecharPopUpGerenciarAB(null);
        Assert.Same(popUp, hospedeiro.Navegacao.Topo);
        popUp.FecharPopUpGerenciarAB("lista");
        Assert.Same(seletor, hospedeiro.Navegacao.Topo);
    }

    [Fact]
    public async Task NavigationShowsReadingsLegendsAndClosesCompass()
    {
        using var hospedeiro = new Hospedeiro();
        var seletor = hospedeiro.IniciarGuia();
        var navegacao = Conteudo<ConteudoCentralNavegacaoVeiculoGuiaViewModel>(seletor);

        // Speed 0.6 km/h shows as 0 while 12.5 shows as is, and heading 90° turns the compass by
        // -90; area and yield are compared with the floats' default ToString text, so the expected
        // strings follow the current culture.
        hospedeiro.Modelo.Sensores = new SensoresVeiculo(new KilometrePerHour(0.6f), new Degree(90), 7.5f, 3.25f);
        Assert.Equal((0f, -90d), (navegacao.VelocidadeVisivel, navegacao.RotacaoBussola));
        Assert.Equal((7.5f.ToString(), 3.25f.ToString()), (navegacao.AreaTrabalhadaVeiculoGuia, navegacao.RendimentoVeiculoGuia));
        // A reading built with speed only still leaves the compass rotation at -90 in the
        // assertion below.
        hospedeiro.Modelo.Sensores = new SensoresVeiculo(new KilometrePerHour(12.5f));
        Assert.Equal((12.5f, -90d), (navegacao.VelocidadeVisivel, navegacao.RotacaoBussola));
        hospedeiro.Modelo.TiroRetoAngle = 45;
        Assert.Equal(45, navegacao.AnguloBussolaLabel);

        // Collections added to the monitor after the screen starts get a legend, and the full and
        // summarised tracks get different ones.
        var monitor = hospedeiro.Obter<MonitorDispositivos>();
        var trilha = new ColecaoTelemetriaContinua([]);
        var trilhaResumida = new ColecaoTelemetriaContinuaResumida([]);
        monitor.ColecaoDeColecaoTelemetriaContinua.Add(trilha);
        monitor.ColecaoDeColecaoTelemetriaContinuaResumida.Add(trilhaResumida);
        Assert.NotNull(trilha.Legenda);
        Assert.NotEqual(trilha.Legenda, trilhaResumida.Legenda);

        // Confirming the compass closes its menu and keeps the 45° straight-shot angle; cancelling
        // after reopening closes it and clears the saved angle to null.
        await hospedeiro.Executar(seletor.BotaoBussola);
        await hospedeiro.Executar(navegacao.ComandoConfirmarBussola);
        Assert.Equal((false, 45f), (navegacao.MenuBussola, hospedeiro.Modelo.AnguloTiroRetoGuardado));
        await hospedeiro.Executar(seletor.BotaoBussola);
        await hospedeiro.Executar(navegacao.ComandoCancelarBussola);
        Assert.Equal((false, (float?)null), (navegacao.MenuBussola, hospedeiro.Modelo.AnguloTiroRetoGuardado));
    }

    [Fact]
    public void ReportListsAlarmsChartsTimesAndMapsTheWork()
    {
        using var hospedeiro = new Hospedeiro();
        // One alarm collection and one empty summarised collection are registered before the
        // screen starts; the report is then expected to list alarms added afterwards, both to
        // these and to collections registered later.
        var monitor = hospedeiro.Obter<MonitorDispositivos>();
        var existente = new ColecaoApontamentoAlarme([Alarme(1)]);
        var resumidaExistente = new ColecaoApontamentoAlarmeResumido([]);
        monitor.ColecaoDeColecaoApontamentoAlarme.Add(existente);
        monitor.ColecaoDeColecaoApontamentoAlarmeResumido.Add(resumidaExistente);
        var seletor = hospedeiro.IniciarGuia();
        var relatorio = Conteudo<ConteudoCentralRelatorioVeiculoGuiaViewModel>(seletor);
        // With no work selected yet there is no shape map.
        Assert.Null(relatorio.ShapeMapKdTree);

        var posterior = new ColecaoApontamentoAlarme([Alarme(4)]);
        monitor.ColecaoDeColecaoApontamentoAlarme.Add(posterior);
        posterior.Alarmes.Add(Alarme(8));
        monitor.ColecaoDeColecaoApontamentoAlarmeResumido.Add(
            new ColecaoApontamentoAlarmeResumido([new ApontamentoAlarmeResumido(Alarme(2).Identidade)]));
        existente.Alarmes.Add(Alarme(3));
        resumidaExistente.Alarmes.Add(new ApontamentoAlarmeResumido(Alarme(8).Identidade));
        // The expected names are those of the alarms added above, in the order the report lists
        // them; the summarised list gets one entry from the new summarised collection and one from
        // the one that already existed.
        Assert.Equal(["VelocidadeMaxima", "SaiuDaBordadura", "Bandeira", "DesvioTrajetoria"], relatorio.ListaAlarmes.Select(a => a.Item2));
        Assert.Equal(["VelocidadeAngularMaxima", "Bandeira"], relatorio.ListaAlarmesResumido.Select(a => a.Item2));

        // Times are in seconds and shown in hours: 3600 s gives 1 and 1800 s gives 0.5, while the
        // stopped time, left out of the constructor, reads 0.
        hospedeiro.Modelo.Indicadores = new IndicadoresVeiculo(new Second(3600), new Second(1800));
        Assert.Equal([("Trabalhando", 1f), ("Translado", 0.5f), ("Parado", 0f)],
            relatorio.TempoOperacionalVeiculo.Select(t => (t.Item1, t.Item2)));

        // Selecting the work builds one polygon from its contour, with the radian corners turned
        // into degrees.
        hospedeiro.Modelo.TrabalhoSelecionado = Trabalho;
        var forma = Assert.IsType<PolygonShape>(Assert.Single(relatorio.ShapeMapKdTree.Shapes));
        Assert.Equal([new(0, 0), new(90, 0), new(90, 45)], Assert.Single(forma.Polygons).Points);
    }

    [Fact]
    public async Task ReportFetchesTheSixTelemetriesOfTheWork()
    {
        using var hospedeiro = new Hospedeiro();
        var repositorio = hospedeiro.Obter<RepositorioOperacao>();
        // One record of each of the six telemetry kinds is stored at the same time and position
        // for the work before the screen starts.
        repositorio.AdicionarTrabalho(Hospedeiro.Dispositivo, Trabalho);
        var (quando, onde) = (new DateTime(2026, 1, 1), new Position2D(10, 20));
        repositorio.AdicionarTelemetrias(Hospedeiro.Dispositivo, Trabalho.Identidade, new TelemetriaContinua(quando, onde, 0));
        repositorio.AdicionarTelemetrias(Hospedeiro.Dispositivo, Trabalho.Identidade, new TelemetriaContinuaResumida(quando, onde, 90));
        repositorio.AdicionarTelemetrias(Hospedeiro.Dispositivo, Trabalho.Identidade, new TelemetriaIntermitente(quando, onde));
        repositorio.AdicionarTelemetrias(Hospedeiro.Dispositivo, Trabalho.Identidade, new TelemetriaIntermitenteResumida(quando, onde));
        repositorio.AdicionarTelemetrias(Hospedeiro.Dispositivo, Trabalho.Identidade, new TelemetriaPontual(quando, onde));
        repositorio.AdicionarTelemetrias(Hospedeiro.Dispositivo, Trabalho.Identidade, new TelemetriaPontualResumida(quando, onde));
        var relatorio = Conteudo<ConteudoCentralRelatorioVeiculoGuiaViewModel>(hospedeiro.IniciarGuia());

        // Every fetch answers false here, while the next test gets true from each when the store
        // has nothing for the work.
        var respostas = await ObterTodas(relatorio);
        Assert.Equal([false, false, false, false, false, false], respostas);

        // The continuous point at (10, 20) with angle 0 is cut along x into three sections from
        // 5.75 to 14.25, with widths 3, 3 and 2.5; coordinates are rounded so floating error in
        // the geometry does not break equality.
        var secoes = Assert.Single(Assert.Single(relatorio.TelemetriasContinuas).Itens).Secoes;
        Assert.Equal([new(new(5.75, 20), new(8.75, 20)), new(new(8.75, 20), new(11.75, 20)), new(new(11.75, 20), new(14.25, 20))],
            secoes.Select(s => new SegmentoGeometrico(Arredondar(s.Inicio), Arredondar(s.Fim))));
        // The summarised point with angle 90 gives one strip along y from 24.25 down to 15.75, the
        // same 8.5 span turned a quarter turn.
        var faixa = Assert.Single(Assert.Single(relatorio.TelemetriasContinuasResumidas).Itens).Faixa;
        Assert.Equal(new SegmentoGeometrico(new(10, 24.25), new(10, 15.75)), new SegmentoGeometrico(Arredondar(faixa.Inicio), Arredondar(faixa.Fim)));
        // The other four kinds are only checked for holding one item each.
        Assert.Single(relatorio.TelemetriasIntermitentes);
        Assert.Single(relatorio.TelemetriasIntermitentesResumidas);
        Assert.Single(relatorio.TelemetriasPontuais);
        Assert.Single(relatorio.TelemetriasPontuaisResumidas);
    }

    [Fact]
    public async Task ReportFetchesAnswerTrueWhenTheStoreHoldsNothingForTheWork()
    {
        using var hospedeiro = new Hospedeiro();
        hospedeiro.Obter<RepositorioOperacao>().AdicionarTrabalho(Hospedeiro.Dispositivo, Trabalho);
        var relatorio = Conteudo<ConteudoCentralRelatorioVeiculoGuiaViewModel>(hospedeiro.IniciarGuia());

        // With only the work stored, each of the six fetches returns true and the continuous list
        // stays empty.
        var respostas = await ObterTodas(relatorio);
        Assert.Equal([true, true, true, true, true, true], respostas);
        Assert.Empty(relatorio.TelemetriasContinuas);
    }

    [Fact]
    public async Task ConfirmationPopUpsCloseOnSimAndNao()
    {
        using var hospedeiro = new Hospedeiro();
        var seletor = hospedeiro.IniciarGuia();

        // Opens a pop-up of type T through its presenter without awaiting the push, presses one
        // button on the page now on top, then awaits the push before checking that the screen is
        // back on top; Sim runs first, then Não on a fresh pop-up.
        async Task Fechar<T>(Func<T, Task> sim, Func<T, Task> nao) where T : ModeloApresentacaoBase<Void, Void>
        {
            foreach (var botao in new[] { sim, nao })
            {
                var aberto = hospedeiro.Navegacao.PushAsync(hospedeiro.Obter<PresenterBase<T, Void, Void>>());
                await botao((T)hospedeiro.Navegacao.Topo);
                await aberto;
                Assert.Same(seletor, hospedeiro.Navegacao.Topo);
            }
        }

        // Each confirmation pop-up type is checked with both its Sim and its Não button.
        await Fechar<AtencaoApagarContornoPopUpViewModel>(p => p.TaskBtnSim(), p => p.TaskBtnNao());
        await Fechar<AtencaoApagarRecortePopUpViewModel>(p => p.TaskBtnSim(), p => p.TaskBtnNao());
        await Fechar<AtencaoCriarBordaduraPopUpViewModel>(p => p.TaskBtnSim(), p => p.TaskBtnNao());
        await Fechar<AtencaoCriarContornoPopUpViewModel>(p => p.TaskBtnSim(), p => p.TaskBtnNao());
        await Fechar<AtencaoCriarNovoAbPopUpViewModel>(p => p.TaskBtnSim(), p => p.TaskBtnNao());
        await Fechar<AtencaoCriarRecortePopUpViewModel>(p => p.TaskBtnSim(), p => p.TaskBtnNao());
        await Fechar<AtencaoRedefinirBordaduraPopUpViewModel>(p => p.TaskBtnSim(), p => p.TaskBtnNao());
    }

    [Fact]
    public async Task GpsAlarmOpensThePopUpOnlyWhileTheScreenRunsAndItsCommandClosesIt()
    {
        using var hospedeiro = new Hospedeiro();
        var alarmes = new ColecaoApontamentoAlarme([Alarme(1)]);
        hospedeiro.Obter<MonitorDispositivos>().ColecaoDeColecaoApontamentoAlarme.Add(alarmes);
        // Built but not running, as when the no-vehicle screen's GPS info page builds it.
        hospedeiro.Obter<SeletorVeiculoGuia>();
        // An alarm added while the screen is only built, not started, pushes no page.
        alarmes.Alarmes.Add(Alarme(6));
        Assert.Empty(hospedeiro.Navegacao.Paginas);

        var seletor = hospedeiro.IniciarGuia();
        // Code 1 leaves the screen on top, while codes 6 and 7 bring up one GPS pop-up; the page
        // count of two shows that the second of them does not push another.
        alarmes.Alarmes.Add(Alarme(1));
        Assert.Same(seletor, hospedeiro.Navegacao.Topo);

        alarmes.Alarmes.Add(Alarme(6));
        alarmes.Alarmes.Add(Alarme(7));
        var popUp = Assert.IsType<AlarmeGpsPopUpViewModel>(hospedeiro.Navegacao.Topo);
        Assert.Equal(2, hospedeiro.Navegacao.Paginas.Count);

        // The pop-up's close command pops it, and the screen is on top again.
        await hospedeiro.Executar(popUp.ComandoFecharPopUpGps);
        Assert.Same(seletor, hospedeiro.Navegacao.Topo);
    }

    [Fact]
    public void OperationListsIndicatorsSensorsAndAlarms()
    {
        using var hospedeiro = new Hospedeiro();
        var operacao = Conteudo<ConteudoCentralOperacaoVeiculoGuiaViewModel>(hospedeiro.IniciarGuia());

        // Seconds are shown in hours with two decimals: 5400 gives 1.50, 900 gives 0.25 and 0
        // gives 0.00.
        hospedeiro.Modelo.Indicadores = new IndicadoresVeiculo(new Second(5400), new Second(900), new Second(0));
        // Sensor values are listed as text under their names: speed 8, heading 180, area 2.5 and
        // yield 1.5.
        hospedeiro.Modelo.Sensores = new SensoresVeiculo(new KilometrePerHour(8), new Degree(180), 2.5f, 1.5f);
        hospedeiro.Obter<MonitorDispositivos>().ColecaoDeColecaoApontamentoAlarme.Add(new ColecaoApontamentoAlarme([Alarme(3)]));

        Assert.Equal([("Trabalhando", "1.50"), ("Translado", "0.25"), ("Parado", "0.00")],
            operacao.Indicadores.Select(i => (i.Identidade, i.Valor)));
        Assert.Equal([("Velocidade", "8"), ("Rumo", "180"), ("AreaTrabalhada", "2.5"), ("Rendimento", "1.5")],
            operacao.Sensores.Select(s => (s.Identidade, s.Valor)));
        // The alarm added with code 3 is listed under its name, with the position the Alarme
        // helper sets.
        var alarme = Assert.Single(operacao.Alarmes);
        Assert.Equal(("DesvioTrajetoria", new Position2D(1, 2)), (alarme.Identidade, alarme.Posicao));
    }

    /// <summary>
    /// Starts the six report fetches together and returns their answers in this fixed order,
    /// continuous first and point summarised last, so tests compare against a six-item array.
    /// </summary>
    private static Task<bool[]> ObterTodas(ConteudoCentralRelatorioVeiculoGuiaViewModel relatorio) =>
        Task.WhenAll(relatorio.ObterTelemetriasContinuas(), relatorio.ObterTelemetriasContinuasResumidas(),
            relatorio.ObterTelemetriasIntermitentes(), relatorio.ObterTelemetriasIntermitentesResumidas(),
            relatorio.ObterTelemetriasPontuais(), relatorio.ObterTelemetriasPontuaisResumidas());

    /// <summary>
    /// Rounds both coordinates to six decimals before positions are compared.
    /// </summary>
    private static Position2D Arredondar(Position2D p) => new(Math.Round(p.X, 6), Math.Round(p.Y, 6));
}
