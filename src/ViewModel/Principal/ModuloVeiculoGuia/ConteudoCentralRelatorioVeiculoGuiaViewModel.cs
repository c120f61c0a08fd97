/*
 * Presents a guidance vehicle's report: two alarm lists, three operating-time figures, a map of
 * the selected job's contour and six telemetry collections for that job. The constructor fills the
 * alarm lists from the alarm collections held by the configuration's device monitor. It subscribes
 * to both the outer and the inner collections, so later additions append entries through the Add
 * handlers, which all turn an alarm into a date-time text and an enum name via GetNameOfAlarme.
 * Time figures are recomputed when the guide controller model reports an "Indicadores" change.
 * Each Obter method sends one query over the bus and replaces the matching observable collection
 * with at most one collection built from the returned page.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Threading.Tasks;
using PropertyChanged;
using Solribex.Framework.Aplicacao.Messaging;
using Solribex.Framework.Modelo.Consulta;
using Solribex.Mathematics.Model.Drawing;
using Solribex.Mathematics.Model.Dimensions.Length;
using Solribex.Mathematics.Model.Dimensions.Time;
using Solribex.Mathematics.Model.GeoMapping;
using Solribex.Maquina.Cadastro.DominioOperacao.Mensagens.ApontamentosAlarme;
using Solribex.Maquina.Cadastro.DominioOperacao.Mensagens.ApontamentosAlarmeResumido;
using Solribex.Maquina.Cadastro.DominioOperacao.Mensagens.TelemetriasContinua;
using Solribex.Maquina.Cadastro.DominioOperacao.Mensagens.TelemetriasContinuaResumida;
using Solribex.Maquina.Cadastro.DominioOperacao.Mensagens.TelemetriasIntermitente;
using Solribex.Maquina.Cadastro.DominioOperacao.Mensagens.TelemetriasIntermitenteResumida;
using Solribex.Maquina.Cadastro.DominioOperacao.Mensagens.TelemetriasPontual;
using Solribex.Maquina.Cadastro.DominioOperacao.Mensagens.TelemetriasPontualResumida;
using Solribex.Maquina.Controladores.ModeloAplicacao.Veiculo;
using Solribex.Maquina.Controladores.ModeloApresentacao.Aplicativos;
using Solribex.Maquina.Controladores.ModeloApresentacao.Aplicativos.Veiculo;
using Solribex.Maquina.Mensagens.ModuloCapacidade.TrabalhosPorAplicacao.Dados;
using Solribex.Maquina.Mensagens.ModuloControlador.Sensores.Dados;
using Solribex.Maquina.Mensagens.ModuloOperacao.ApontamentosAlarme.Dados;
using Solribex.Maquina.Mensagens.ModuloOperacao.ApontamentosAlarmeResumido.Dados;
using Solribex.Maquina.Mensagens.ModuloOperacao.SessoesDeTrabalho.Dados;
using Solribex.Maquina.Mensagens.ModuloOperacao.TelemetriasContinua;
using Solribex.Maquina.Mensagens.ModuloOperacao.TelemetriasContinua.Dados;
using Solribex.Maquina.Mensagens.ModuloOperacao.TelemetriasContinuaResumida;
using Solribex.Maquina.Mensagens.ModuloOperacao.TelemetriasContinuaResumida.Dados;
using Solribex.Maquina.Mensagens.ModuloOperacao.TelemetriasIntermitente;
using Solribex.Maquina.Mensagens.ModuloOperacao.TelemetriasIntermitente.Dados;
using Solribex.Maquina.Mensagens.ModuloOperacao.TelemetriasIntermitenteResumida;
using Solribex.Maquina.Mensagens.ModuloOperacao.TelemetriasIntermitenteResumida.Dados;
using Solribex.Maquina.Mensagens.ModuloOperacao.TelemetriasPontual;
using Solribex.Maquina.Mensagens.ModuloOperacao.TelemetriasPontual.Dados;
using Solribex.Maquina.Mensagens.ModuloOperacao.TelemetriasPontualResumida;
using Solribex.Maquina.Mensagens.ModuloOperacao.TelemetriasPontualResumida.Dados;
using Solribex.Presentation.View.Components.Seletor;

namespace Solribex.Maquina.Controladores.Guide.Core.ViewModel.Principal.ModuloVeiculoGuia;

public class ConteudoCentralRelatorioVeiculoGuiaViewModel : IModeloApresentacaoConteudoPrincipal, INotifyPropertyChanged
{
    /// <summary>
    /// Message bus used only by the six Obter methods to send their telemetry queries and await the
    /// results.
    /// </summary>
    private readonly Bus bus;

    /// <summary>
    /// All three arguments are stored before any of them is read, because the alarm setup below
    /// reaches the device monitor through ConfiguracaoVeiculo and the subscription goes through the
    /// stored guide model.
    /// </summary>
    public ConteudoCentralRelatorioVeiculoGuiaViewModel(Bus bus, ConfiguracaoVeiculo configuracaoVeiculo, ModeloAplicacaoControladorVeiculoGuia modeloAplicacaoControladorVeiculoGuia)
    {
        this.bus = bus;
        this.ConfiguracaoVeiculo = configuracaoVeiculo;
        this.ModeloAplicacaoControladorVeiculoGuia = modeloAplicacaoControladorVeiculoGuia;

        this.TelemetriasContinuas = new ObservableCollection<ColecaoTelemetriaContinua>();
        this.TelemetriasContinuasResumidas = new ObservableCollection<ColecaoTelemetriaContinuaResumida>();
        this.TelemetriasIntermitentes = new ObservableCollection<ColecaoTelemetriaIntermitente>();
        this.TelemetriasIntermitentesResumidas = new ObservableCollection<ColecaoTelemetriaIntermitenteResumida>();
        this.TelemetriasPontuais = new ObservableCollection<ColecaoTelemetriaPontual>();
        this.TelemetriasPontuaisResumidas = new ObservableCollection<ColecaoTelemetriaPontualResumida>();

        // Only this subscription drives the operating-time figures; TempoOperacionalVeiculo stays
        // empty until the guide model first raises a change named "Indicadores", since the
        // constructor never calls AtualizarDadosTempo itself.
        this.ModeloAplicacaoControladorVeiculoGuia.PropertyChanged += IndicadoresTempoTrabalhado;

        // Gathers the alarms of every summarised inner collection into one array, so the loop
        // below reads a snapshot of what exists at construction time.
        var colecaoResumidaAlarmes =
            this.ConfiguracaoVeiculo.MonitorDispositivos.ColecaoDeColecaoApontamentoAlarmeResumido
                .Select(x => x.Alarmes).Flatten().ToArray();

        // Same snapshot for the full alarm collections; alarms added after this point reach the
        // list only through the handlers subscribed further down.
        var colecaoAlarmes =
            this.ConfiguracaoVeiculo.MonitorDispositivos.ColecaoDeColecaoApontamentoAlarme
                .Select(x => x.Alarmes).Flatten().ToArray();

        // The lists are created before any handler is attached, because the handlers append to
        // them and would otherwise meet a null list.
        this.ListaAlarmes = new ObservableCollection<Tuple<string, string>>();

        // The alarms of collections present at construction are listed here; the collections
        // themselves are watched below, like those added afterwards.
        foreach (var alarme in colecaoAlarmes)
        {
            var codigoAlarme = GetNameOfAlarme(alarme);
            // Each entry pairs the alarm's DataHora text with the enum member name, e.g. an alarm
            // whose IdentidadeAlarme.Valor is 1 becomes (its date-time text, "VelocidadeMaxima").
            this.ListaAlarmes.Add(new(alarme.Identidade.DataHora.ToString(), codigoAlarme.ToString()));
        }

        // Kept separate from ListaAlarmes so full and summarised alarms are shown in two lists and
        // never mixed.
        this.ListaAlarmesResumido = new ObservableCollection<Tuple<string, string>>();

        // Same as above for the summarised alarms.
        foreach (var alarme in colecaoResumidaAlarmes)
        {
            var codigoAlarme = GetNameOfAlarme(alarme);
            this.ListaAlarmesResumido.Add(new(alarme.Identidade.DataHora.ToString(), codigoAlarme.ToString()));
        }

        // Alarms added later to a collection present at construction reach the lists through the
        // same inner handlers as those of collections added afterwards.
        foreach (var colecao in this.ConfiguracaoVeiculo.MonitorDispositivos.ColecaoDeColecaoApontamentoAlarme)
            colecao.Alarmes.CollectionChanged += AlarmesCollectionChanged;

        // These inner subscriptions are made after the initial listing, so an alarm present at
        // construction is listed once and not again by the handler.
        foreach (var colecao in this.ConfiguracaoVeiculo.MonitorDispositivos.ColecaoDeColecaoApontamentoAlarmeResumido)
            colecao.Alarmes.CollectionChanged += AlarmesResumidoCollectionChanged;

        // Watches the outer collection for inner collections added later; only Add actions are
        // handled, so removing an inner collection leaves its entries in ListaAlarmes.
        this.ConfiguracaoVeiculo.MonitorDispositivos.ColecaoDeColecaoApontamentoAlarme.
            CollectionChanged += ColecaoAlarmesCollectionChanged;

        // Same outer watch for the summarised collections, feeding ListaAlarmesResumido through
        // ColecaoAlarmesResumidoCollectionChanged.
        this.ConfiguracaoVeiculo.MonitorDispositivos.ColecaoDeColecaoApontamentoAlarmeResumido.
            CollectionChanged += ColecaoAlarmesResumidoCollectionChanged;
    }

    public event PropertyChangedEventHandler PropertyChanged;

    public ConfiguracaoVeiculo ConfiguracaoVeiculo { get; set; }

    public ModeloAplicacaoControladorVeiculoGuia ModeloAplicacaoControladorVeiculoGuia { get; set; }

    /// <summary>
    /// Entries are (date-time text, alarm enum name); entries are only ever appended in this class,
    /// in arrival order, and never removed here.
    /// </summary>
    public ObservableCollection<Tuple<string, string>> ListaAlarmes { get; set; }

    public ObservableCollection<Tuple<string, string>> ListaAlarmesResumido { get; set; }

    /// <summary>
    /// After each update holds exactly three entries in the order Trabalhando, Translado, Parado,
    /// each with its hours and a fixed colour.
    /// </summary>
    public ObservableCollection<Tuple<string, float, Color>> TempoOperacionalVeiculo { get; } = new();

    public bool MenuVistaAbre { get; set; } = true;

    public bool MenuVistaFecha { get; set; }

    /// <summary>
    /// Hours worked, 0 when the indicator is missing or not positive; set only by
    /// AtualizarDadosTempo.
    /// </summary>
    public float TempoParcialTrabalhando { get; set; }

    public float TempoParcialTranslado { get; set; }

    public float TempoParcialParado { get; set; }

    [SuppressMessage("Design", "CA1065:Não gere exceções em propriedades que não são de propriedade", Justification = "As vezes retornamos null dependendo do contexto.")]
    public ShapeMap ShapeMapKdTree
    {
        get
        {
            this.AbrirRelatorioControladorGuia();
            if (this.ConfiguracaoVeiculo.ModeloAplicacaoControladorVeiculo.TrabalhoSelecionado is not null)
            {
                // The map is created with the polygon shape type, which is what makes the cast to
                // PolygonShape below valid for the shape that NewShape returns.
                var mapaTrabalho = new ShapeMap(ShapeType.Polygon);
                var shape = mapaTrabalho.NewShape();
                // The shape is added to the map's Shapes before its polygon is filled in; the
                // discard drops the result of Add.
                _ = mapaTrabalho.Shapes.Add(shape);

                ((PolygonShape)shape).Polygons.Add(this.ConfiguracaoVeiculo.ModeloAplicacaoControladorVeiculo.TrabalhoSelecionado.Contorno.ToDegreePolygon());
                return mapaTrabalho;
            }

            return null;
        }
    }

    /// <summary>
    /// Each telemetry collection is replaced, not merged, by its Obter method: cleared and given at
    /// most one element per successful call.
    /// </summary>
    public ObservableCollection<ColecaoTelemetriaContinua> TelemetriasContinuas { get; internal set; }

    public ObservableCollection<ColecaoTelemetriaContinuaResumida> TelemetriasContinuasResumidas { get; internal set; }

    public ObservableCollection<ColecaoTelemetriaIntermitente> TelemetriasIntermitentes { get; internal set; }

    public ObservableCollection<ColecaoTelemetriaIntermitenteResumida> TelemetriasIntermitentesResumidas { get; internal set; }

    public ObservableCollection<ColecaoTelemetriaPontual> TelemetriasPontuais { get; internal set; }

    public ObservableCollection<ColecaoTelemetriaPontualResumida> TelemetriasPontuaisResumidas { get; internal set; }

    /// <summary>
    /// Returns true only when the bus reports an error; false means either success or that nothing
    /// was requested because the controller model has no Identidade or no job is selected.
    /// </summary>
    public async Task<bool> ObterTelemetriasContinuas()
    {
        if (this.ConfiguracaoVeiculo.ModeloAplicacaoControladorVeiculo.Identidade == null)
        {
            return false;
        }

        if (this.ConfiguracaoVeiculo.ModeloAplicacaoControladorVeiculo.TrabalhoSelecionado is not null)
        {
            // Index 0 with size int.MaxValue asks for the whole result as a single page; alarms
            // and sensors are not requested with the telemetry.
            var comandoObterTelemetrias = new ObterTodasTelemetriasContinuaPorTrabalhoPorAplicacao
                (
                    identidadeDispositivo: this.ConfiguracaoVeiculo.ModeloAplicacaoControladorVeiculo.SessaoDoDispositivo.Identidade.IdentidadeDispositivo,
                    identidadeTrabalhoPorAplicacao: new IdentidadeTrabalhoPorAplicacao
                    (
                        identidade: this.ConfiguracaoVeiculo.ModeloAplicacaoControladorVeiculo.TrabalhoSelecionado.Identidade,
                        identidadeTipoAplicacao: this.ConfiguracaoVeiculo.ModeloAplicacaoControladorVeiculo.Identidade.IdentidadeTipoControlador.IdentidadeTipoAplicacao
                    ),
                    indice: 0,
                    tamanho: int.MaxValue,
                    buscarAlarmes: false,
                    buscarSensores: false
                );

            var retornoObterTelemetrias = await this.bus.Send(comandoObterTelemetrias).WithSync();

            if (retornoObterTelemetrias.IsError)
            {
                return retornoObterTelemetrias.IsError;
            }

            // When the value cannot be read as a page, the collection is left as it was and the
            // method still returns IsError, which is false at this point.
            if (retornoObterTelemetrias.TryGetValue(out PaginaResultado<TelemetriaContinua> paginaResultado, out AvisosTelemetriaContinua _))
            {
                // Without a controller there are no work sections to build geometry from, so the
                // previous contents of TelemetriasContinuas are kept untouched.
                if (this.ConfiguracaoVeiculo.ModeloAplicacaoControladorVeiculo.Controlador is not null)
                {
                    // Copies the controller's work sections into an array of the same length, in
                    // the same order, so every item is built against the same section layout.
                    SessaoDeTrabalhoSecao[] secaoDeTrabalho =
                        new SessaoDeTrabalhoSecao[this.ConfiguracaoVeiculo.ModeloAplicacaoControladorVeiculo.Controlador.ConfiguracaoControlador.SessaoDeTrabalho.Secoes.Count];
                    for (var i = 0;
                        i < this.ConfiguracaoVeiculo.ModeloAplicacaoControladorVeiculo.Controlador.ConfiguracaoControlador.SessaoDeTrabalho.Secoes.Count;
                        i++)
                    {
                        secaoDeTrabalho[i] =
                            this.ConfiguracaoVeiculo.ModeloAplicacaoControladorVeiculo.Controlador.ConfiguracaoControlador.SessaoDeTrabalho.Secoes[i];
                    }

                    // Cleared only after a successful read, so an error or an unreadable value
                    // never empties what is on screen.
                    this.TelemetriasContinuas.Clear();

                    if (paginaResultado.Itens.Any())
                    {
                        // Each continuous telemetry is turned into geometry by the factory with
                        // the copied sections, and all of them go into one
                        // ColecaoTelemetriaContinua; an empty page leaves the collection empty.
                        this.TelemetriasContinuas.Add(new ColecaoTelemetriaContinua(
                            paginaResultado.Itens.Span.ToArray().Select(x => FabricaTelemetriaContinuaGeometrica.CriarTelemetriaContinuaGeometria(x, secaoDeTrabalho)).ToList()));
                    }
                }
            }

            return retornoObterTelemetrias.IsError;
        }

        return false;
    }

    /// <summary>
    /// Same request and return rules as ObterTelemetriasContinuas, for summarised continuous
    /// telemetry, which is built with one total width instead of the section list.
    /// </summary>
    public async Task<bool> ObterTelemetriasContinuasResumidas()
    {
        if (this.ConfiguracaoVeiculo.ModeloAplicacaoControladorVeiculo.Identidade == null)
        {
            return false;
        }

        if (this.ConfiguracaoVeiculo.ModeloAplicacaoControladorVeiculo.TrabalhoSelecionado is not null)
        {
            var comandoObterTelemetrias = new ObterTodasTelemetriasContinuaResumidaPorTrabalhoPorAplicacao
                (
                    identidadeDispositivo: this.ConfiguracaoVeiculo.ModeloAplicacaoControladorVeiculo.SessaoDoDispositivo.Identidade.IdentidadeDispositivo,
                    identidadeTrabalhoPorAplicacao: new IdentidadeTrabalhoPorAplicacao
                    (
                        identidade: this.ConfiguracaoVeiculo.ModeloAplicacaoControladorVeiculo.TrabalhoSelecionado.Identidade,
                        identidadeTipoAplicacao: this.ConfiguracaoVeiculo.ModeloAplicacaoControladorVeiculo.Identidade.IdentidadeTipoControlador.IdentidadeTipoAplicacao
                    ),
                    indice: 0,
                    tamanho: int.MaxValue,
                    buscarSensores: false
                );

            var retornoObterTelemetrias = await this.bus.Send(comandoObterTelemetrias).WithSync();

            if (retornoObterTelemetrias.IsError)
            {
                return retornoObterTelemetrias.IsError;
            }

            // Both conditions must hold before anything changes: a readable page and a controller;
            // otherwise the current contents stay and the method returns IsError.
            if (retornoObterTelemetrias.TryGetValue(out PaginaResultado<TelemetriaContinuaResumida> paginaResultado, out AvisosTelemetriaContinuaResumida _) &&
                this.ConfiguracaoVeiculo.ModeloAplicacaoControladorVeiculo.Controlador is not null)
            {
                // Total width is the sum of the section widths, e.g. sections of 3 and 4.5 give
                // 7.5, passed as metres to every item; with no sections the sum is 0.
                var largura = this.ConfiguracaoVeiculo.ModeloAplicacaoControladorVeiculo.Controlador.ConfiguracaoControlador.SessaoDeTrabalho.Secoes.Select(s => s.Largura.Value).Sum();
                this.TelemetriasContinuasResumidas.Clear();

                if (paginaResultado.Itens.Any())
                {
                    // All summarised items share the one width computed above and go into a single
                    // ColecaoTelemetriaContinuaResumida.
                    this.TelemetriasContinuasResumidas.Add(new ColecaoTelemetriaContinuaResumida(paginaResultado.Itens.Span.ToArray().Select(x => FabricaTelemetriaContinuaResumidaGeometrica.CriarTelemetriaContinuaResumidaGeometria(x, new Metre(largura))).ToList()));
                }
            }

            return retornoObterTelemetrias.IsError;
        }

        return false;
    }

    /// <summary>
    /// Same request and return rules as the continuous query, but without a controller check:
    /// intermittent telemetry needs no section data, so it is refreshed whenever the page is
    /// readable.
    /// </summary>
    public async Task<bool> ObterTelemetriasIntermitentes()
    {
        if (this.ConfiguracaoVeiculo.ModeloAplicacaoControladorVeiculo.Identidade == null)
        {
            return false;
        }

        if (this.ConfiguracaoVeiculo.ModeloAplicacaoControladorVeiculo.TrabalhoSelecionado is not null)
        {
            var comandoObterTelemetrias = new ObterTodasTelemetriasIntermitentePorTrabalhoPorAplicacao
                (
                    identidadeDispositivo: this.ConfiguracaoVeiculo.ModeloAplicacaoControladorVeiculo.SessaoDoDispositivo.Identidade.IdentidadeDispositivo,
                    identidadeTrabalhoPorAplicacao: new IdentidadeTrabalhoPorAplicacao
                    (
                        identidade: this.ConfiguracaoVeiculo.ModeloAplicacaoControladorVeiculo.TrabalhoSelecionado.Identidade,
                        identidadeTipoAplicacao: this.ConfiguracaoVeiculo.ModeloAplicacaoControladorVeiculo.Identidade.IdentidadeTipoControlador.IdentidadeTipoAplicacao
                    ),
                    indice: 0,
                    tamanho: int.MaxValue,
                    buscarSensores: false
                );

            var retornoObterTelemetrias = await this.bus.Send(comandoObterTelemetrias).WithSync();

            if (retornoObterTelemetrias.IsError)
            {
                return retornoObterTelemetrias.IsError;
            }

            if (retornoObterTelemetrias.TryGetValue(out PaginaResultado<TelemetriaIntermitente> paginaResultado, out AvisosTelemetriaIntermitente _))
            {
                this.TelemetriasIntermitentes.Clear();

                if (paginaResultado.Itens.Any())
                {
                    // The page items are passed as an array to one ColecaoTelemetriaIntermitente,
                    // with no geometry conversion.
                    this.TelemetriasIntermitentes.Add(new ColecaoTelemetriaIntermitente(paginaResultado.Itens.ToArray()));
                }
            }

            return retornoObterTelemetrias.IsError;
        }

        return false;
    }

    /// <summary>
    /// Same pattern for summarised intermittent telemetry; the result collection holds at most one
    /// element after a successful read.
    /// </summary>
    public async Task<bool> ObterTelemetriasIntermitentesResumidas()
    {
        if (this.ConfiguracaoVeiculo.ModeloAplicacaoControladorVeiculo.Identidade == null)
        {
            return false;
        }

        if (this.ConfiguracaoVeiculo.ModeloAplicacaoControladorVeiculo.TrabalhoSelecionado is not null)
        {
            var comandoObterTelemetrias = new ObterTodasTelemetriasIntermitenteResumidaPorTrabalhoPorAplicacao
                (
                    identidadeDispositivo: this.ConfiguracaoVeiculo.ModeloAplicacaoControladorVeiculo.SessaoDoDispositivo.Identidade.IdentidadeDispositivo,
                    identidadeTrabalhoPorAplicacao: new IdentidadeTrabalhoPorAplicacao
                    (
                        identidade: this.ConfiguracaoVeiculo.ModeloAplicacaoControladorVeiculo.TrabalhoSelecionado.Identidade,
                        identidadeTipoAplicacao: this.ConfiguracaoVeiculo.ModeloAplicacaoControladorVeiculo.Identidade.IdentidadeTipoControlador.IdentidadeTipoAplicacao
                    ),
                    indice: 0,
                    tamanho: int.MaxValue,
                    buscarSensores: false
                );

            var retornoObterTelemetrias = await this.bus.Send(comandoObterTelemetrias).WithSync();

            if (retornoObterTelemetrias.IsError)
            {
                return retornoObterTelemetrias.IsError;
            }

            if (retornoObterTelemetrias.TryGetValue(out PaginaResultado<TelemetriaIntermitenteResumida> paginaResultado, out AvisosTelemetriaIntermitenteResumida _))
            {
                this.TelemetriasIntermitentesResumidas.Clear();

                if (paginaResultado.Itens.Any())
                {
                    // Items are handed over through ToEnumerable rather than as an array, unlike
                    // the non-summarised intermittent case.
                    this.TelemetriasIntermitentesResumidas.Add(new ColecaoTelemetriaIntermitenteResumida(paginaResultado.Itens.ToEnumerable()));
                }
            }

            return retornoObterTelemetrias.IsError;
        }

        return false;
    }

    /// <summary>
    /// Same pattern for point telemetry: one query for the whole job, true only on a bus error,
    /// contents replaced only after a readable page.
    /// </summary>
    public async Task<bool> ObterTelemetriasPontuais()
    {
        if (this.ConfiguracaoVeiculo.ModeloAplicacaoControladorVeiculo.Identidade == null)
        {
            return false;
        }

        if (this.ConfiguracaoVeiculo.ModeloAplicacaoControladorVeiculo.TrabalhoSelecionado is not null)
        {
            var comandoObterTelemetrias = new ObterTodasTelemetriasPontualPorTrabalhoPorAplicacao
                (
                    identidadeDispositivo: this.ConfiguracaoVeiculo.ModeloAplicacaoControladorVeiculo.SessaoDoDispositivo.Identidade.IdentidadeDispositivo,
                    identidadeTrabalhoPorAplicacao: new IdentidadeTrabalhoPorAplicacao
                    (
                        identidade: this.ConfiguracaoVeiculo.ModeloAplicacaoControladorVeiculo.TrabalhoSelecionado.Identidade,
                        identidadeTipoAplicacao: this.ConfiguracaoVeiculo.ModeloAplicacaoControladorVeiculo.Identidade.IdentidadeTipoControlador.IdentidadeTipoAplicacao
                    ),
                    indice: 0,
                    tamanho: int.MaxValue,
                    buscarSensores: false
                );

            var retornoObterTelemetrias = await this.bus.Send(comandoObterTelemetrias).WithSync();

            if (retornoObterTelemetrias.IsError)
            {
                return retornoObterTelemetrias.IsError;
            }

            if (retornoObterTelemetrias.TryGetValue(out PaginaResultado<TelemetriaPontual> paginaResultado, out AvisosTelemetriaPontual _))
            {
                this.TelemetriasPontuais.Clear();

                if (paginaResultado.Itens.Any())
                {
                    this.TelemetriasPontuais.Add(new ColecaoTelemetriaPontual(paginaResultado.Itens.ToEnumerable()));
                }
            }

            return retornoObterTelemetrias.IsError;
        }

        return false;
    }

    /// <summary>
    /// Same pattern for summarised point telemetry, refreshing TelemetriasPontuaisResumidas.
    /// </summary>
    public async Task<bool> ObterTelemetriasPontuaisResumidas()
    {
        if (this.ConfiguracaoVeiculo.ModeloAplicacaoControladorVeiculo.Identidade == null)
        {
            return false;
        }

        if (this.ConfiguracaoVeiculo.ModeloAplicacaoControladorVeiculo.TrabalhoSelecionado is not null)
        {
            var comandoObterTelemetrias = new ObterTodasTelemetriasPontualResumidaPorTrabalhoPorAplicacao
                (
                    identidadeDispositivo: this.ConfiguracaoVeiculo.ModeloAplicacaoControladorVeiculo.SessaoDoDispositivo.Identidade.IdentidadeDispositivo,
                    identidadeTrabalhoPorAplicacao: new IdentidadeTrabalhoPorAplicacao
                    (
                        identidade: this.ConfiguracaoVeiculo.ModeloAplicacaoControladorVeiculo.TrabalhoSelecionado.Identidade,
                        identidadeTipoAplicacao: this.ConfiguracaoVeiculo.ModeloAplicacaoControladorVeiculo.Identidade.IdentidadeTipoControlador.IdentidadeTipoAplicacao
                    ),
                    indice: 0,
                    tamanho: int.MaxValue,
                    buscarSensores: false
                );

            var retornoObterTelemetrias = await this.bus.Send(comandoObterTelemetrias).WithSync();

            if (retornoObterTelemetrias.IsError)
            {
                return retornoObterTelemetrias.IsError;
            }

            if (retornoObterTelemetrias.TryGetValue(out PaginaResultado<TelemetriaPontualResumida> paginaResultado, out AvisosTelemetriaPontualResumida _))
            {
                this.TelemetriasPontuaisResumidas.Clear();

                if (paginaResultado.Itens.Any())
                {
                    this.TelemetriasPontuaisResumidas.Add(new ColecaoTelemetriaPontualResumida(paginaResultado.Itens.ToEnumerable()));
                }
            }

            return retornoObterTelemetrias.IsError;
        }

        return false;
    }

    /// <summary>
    /// Member order defines the codes matched in GetNameOfAlarme: Nenhum is 0 and each next member
    /// adds 1 up to Bandeira at 8, so inserting or reordering members changes which name every
    /// alarme code shows.
    /// </summary>
    public enum ApontamentoAlarmeVeiculoString
    {
        Nenhum,
        VelocidadeMaxima,
        VelocidadeAngularMaxima,
        DesvioTrajetoria,
        SaiuDaBordadura,
        TipoDeSinalGps,
        PerdaDeSinalGps,
        QuantidadeBaixasDeSatélite,
        Bandeira
    }

    private void AbrirRelatorioControladorGuia()
    {
    }

    /// <summary>
    /// Reacts only to a change whose name is exactly "Indicadores"; a notification with a null or
    /// empty name, or a change to any other property, leaves the time figures as they are.
    /// </summary>
    private void IndicadoresTempoTrabalhado(object sender, PropertyChangedEventArgs e)
    {
        if (e.PropertyName == "Indicadores")
        {
            this.AtualizarDadosTempo();
        }
    }

    /// <summary>
    /// Reads the three optional durations from Indicadores and rebuilds the chart entries from
    /// them, so the tuple values always match the three Tempo properties.
    /// </summary>
    private void AtualizarDadosTempo()
    {
        //tempo trabalhado parcial
        this.TempoParcialTrabalhando = this.ModeloAplicacaoControladorVeiculoGuia.Indicadores.TempoTrabalhando.HasValue &&
                                       this.ModeloAplicacaoControladorVeiculoGuia.Indicadores.TempoTrabalhando.Value > 0
            ? this.ModeloAplicacaoControladorVeiculoGuia.Indicadores.TempoTrabalhando.Value.ToHour().Value
            : 0;

        //tempo de folga de controlador parcial
        this.TempoParcialParado = this.ModeloAplicacaoControladorVeiculoGuia.Indicadores.TempoParado.HasValue &&
                                  this.ModeloAplicacaoControladorVeiculoGuia.Indicadores.TempoParado.Value > 0
            ? this.ModeloAplicacaoControladorVeiculoGuia.Indicadores.TempoParado.Value.ToHour().Value
            : 0;

        // Same rule as the two figures above: a missing or non-positive translation time gives 0,
        // otherwise its value in hours from ToHour.
        this.TempoParcialTranslado = this.ModeloAplicacaoControladorVeiculoGuia.Indicadores.TempoTranslado.HasValue &&
                                     this.ModeloAplicacaoControladorVeiculoGuia.Indicadores.TempoTranslado.Value > 0
            ? this.ModeloAplicacaoControladorVeiculoGuia.Indicadores.TempoTranslado.Value.ToHour().Value
            : 0;

        // Clearing first keeps the collection at three entries instead of growing by three on each
        // Indicadores change.
        this.TempoOperacionalVeiculo.Clear();

        // Colours are fixed per entry; a binding sees a Clear followed by three separate Add
        // notifications.
        this.TempoOperacionalVeiculo.Add(new Tuple<string, float, Color>("Trabalhando", this.TempoParcialTrabalhando, new Color(120, 151, 32)));
        this.TempoOperacionalVeiculo.Add(new Tuple<string, float, Color>("Translado", this.TempoParcialTranslado, new Color(246, 165, 0)));
        this.TempoOperacionalVeiculo.Add(new Tuple<string, float, Color>("Parado", this.TempoParcialParado, new Color(179, 9, 16)));
    }

    /// <summary>
    /// Handles only additions to the outer full-alarm collection; other actions such as Remove or
    /// Reset are ignored and leave ListaAlarmes unchanged.
    /// </summary>
    private void ColecaoAlarmesCollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
    {
        switch (e.Action)
        {
            case System.Collections.Specialized.NotifyCollectionChangedAction.Add:
                // The cast in the loop assumes every added item is a ColecaoApontamentoAlarme; any
                // other type would throw an InvalidCastException here.
                foreach (ColecaoApontamentoAlarme colecaoApontamentoAlarme in e.NewItems)
                {
                    // Removing the handler before adding it keeps exactly one subscription per
                    // inner collection, even if the same collection was subscribed in the
                    // constructor or added before, so its alarms are never listed twice by the
                    // handler.
                    colecaoApontamentoAlarme.Alarmes.CollectionChanged -= AlarmesCollectionChanged;
                    colecaoApontamentoAlarme.Alarmes.CollectionChanged += AlarmesCollectionChanged;

                    // Alarms already inside the added collection are listed now, because the
                    // handler subscribed above only sees alarms added after this point.
                    foreach (var alarme in colecaoApontamentoAlarme.Alarmes)
                    {
                        var codigoAlarme = GetNameOfAlarme(alarme);
                        this.ListaAlarmes.Add(new Tuple<string, string>(alarme.Identidade.DataHora.ToString(), codigoAlarme.ToString()));
                    }
                }

                break;
        }
    }

    /// <summary>
    /// Mirror of ColecaoAlarmesCollectionChanged for the summarised collections, appending to
    /// ListaAlarmesResumido and handling additions only.
    /// </summary>
    private void ColecaoAlarmesResumidoCollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
    {
        switch (e.Action)
        {
            case System.Collections.Specialized.NotifyCollectionChangedAction.Add:
                foreach (ColecaoApontamentoAlarmeResumido colecaoApontamentoAlarmeResumido in e.NewItems)
                {
                    // Same remove-then-add step, keeping a single AlarmesResumidoCollectionChanged
                    // subscription per summarised inner collection.
                    colecaoApontamentoAlarmeResumido.Alarmes.CollectionChanged -= AlarmesResumidoCollectionChanged;
                    colecaoApontamentoAlarmeResumido.Alarmes.CollectionChanged += AlarmesResumidoCollectionChanged;

                    foreach (var alarme in colecaoApontamentoAlarmeResumido.Alarmes)
                    {
                        var codigoAlarme = GetNameOfAlarme(alarme);
                        this.ListaAlarmesResumido.Add(new Tuple<string, string>(alarme.Identidade.DataHora.ToString(), codigoAlarme.ToString()));
                    }
                }

                break;
        }
    }

    /// <summary>
    /// Reached for the inner collections subscribed in the constructor and in
    /// ColecaoAlarmesCollectionChanged; only additions are reflected in the list.
    /// </summary>
    private void AlarmesCollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
    {
        switch (e.Action)
        {
            case System.Collections.Specialized.NotifyCollectionChangedAction.Add:
                // Each new item must be an ApontamentoAlarme for the cast to succeed; items are
                // appended in the order the event lists them.
                foreach (ApontamentoAlarme apontamentoAlarme in e.NewItems)
                {
                    var codigoAlarme = GetNameOfAlarme(apontamentoAlarme);
                    this.ListaAlarmes.Add(new(apontamentoAlarme.Identidade.DataHora.ToString(), codigoAlarme.ToString()));
                }

                break;
        }
    }

    /// <summary>
    /// Reached for the inner summarised collections subscribed in the constructor and afterwards;
    /// only additions are reflected.
    /// </summary>
    private void AlarmesResumidoCollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
    {
        switch (e.Action)
        {
            case System.Collections.Specialized.NotifyCollectionChangedAction.Add:
                // Each new item is cast to ApontamentoAlarmeResumido and appended to the
                // summarised list only.
                foreach (ApontamentoAlarmeResumido apontamentoAlarmeResumido in e.NewItems)
                {
                    var codigoAlarme = GetNameOfAlarme(apontamentoAlarmeResumido);
                    this.ListaAlarmesResumido.Add(new(apontamentoAlarmeResumido.Identidade.DataHora.ToString(), codigoAlarme.ToString()));
                }

                break;
        }
    }

    /// <summary>
    /// Finds the enum member whose integer value equals the alarm's IdentidadeAlarme.Valor, e.g.
    /// Valor 3 gives DesvioTrajetoria; a value with no member, such as 9, makes First throw
    /// InvalidOperationException, and an object of neither alarm type yields Nenhum.
    /// </summary>
    private static ApontamentoAlarmeVeiculoString GetNameOfAlarme(object eNewItem)
    {
        if (eNewItem is ApontamentoAlarme alarme)
        {
            // Enum.GetValues returns the members ordered by value, so First picks the single
            // member with that code.
            return Enum.GetValues(typeof(ApontamentoAlarmeVeiculoString)).Cast<ApontamentoAlarmeVeiculoString>().First(x => (int)x == alarme.Identidade.IdentidadeAlarme.Valor);
        }

        if (eNewItem is ApontamentoAlarmeResumido alarmeResumido)
        {
            return Enum.GetValues(typeof(ApontamentoAlarmeVeiculoString)).Cast<ApontamentoAlarmeVeiculoString>().First(x => (int)x == alarmeResumido.Identidade.IdentidadeAlarme.Valor);
        }

        return ApontamentoAlarmeVeiculoString.Nenhum;
    }
}
