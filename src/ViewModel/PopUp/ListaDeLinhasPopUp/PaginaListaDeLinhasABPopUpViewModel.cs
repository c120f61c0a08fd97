/*
 * Lists saved AB lines in a popup and lets the user select, hide or close. TipoDeLinhasAB starts
 * as a copy of the model's LinhasAbGuardadas and is then kept in step by a CollectionChanged
 * handler. Lines the user deletes are only removed from this view's copy and remembered in
 * tipoDeLinhaABRemovidas, so later additions of the same name stay hidden while the model's list
 * is left unchanged. Selecting a line writes it to the model, runs the model's paint command and
 * pops the popup.
 */
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using Solribex.Framework.Aplicacao.Messaging;
using Solribex.Presentation.View;
using Solribex.Maquina.Controladores.ModeloAplicacao;
using Solribex.Maquina.Controladores.ModeloAplicacao.Veiculo;

namespace Solribex.Maquina.Controladores.Guide.Core.ViewModel.PopUp.ListaDeLinhasPopUp;
public class PaginaListaDeLinhasABPopUpViewModel : ModeloApresentacaoBase<Void, Void>
{
    #region campos 

    /// <summary>
    /// Names hidden by ApagarLinhaCurvaSelecionadaGerenciarAb; it is only added to, never cleared,
    /// even on a Reset.
    /// </summary>
    private ObservableCollection<string> tipoDeLinhaABRemovidas = new();
    #endregion 

    #region construtor
    public PaginaListaDeLinhasABPopUpViewModel(Bus bus, MessageDialog messageDialog, NavigationController navigationController, ModeloAplicacaoControladorVeiculoGuia modeloAplicacaoControladorVeiculoGuia) : base(bus, messageDialog, navigationController)
    {
        ModeloAplicacaoControladorVeiculoGuia = modeloAplicacaoControladorVeiculoGuia;
        ModeloAplicacaoControladorVeiculoGuia.LinhasAbGuardadas.CollectionChanged -= OnLinhasAbGuardadasCollectionChanged;
        ModeloAplicacaoControladorVeiculoGuia.LinhasAbGuardadas.CollectionChanged += OnLinhasAbGuardadasCollectionChanged;
        // A snapshot copy, so removals here do not touch the model's collection.
        TipoDeLinhasAB = new ObservableCollection<string>(ModeloAplicacaoControladorVeiculoGuia
            .LinhasAbGuardadas);
    }
    #endregion

    #region propriedades
    public ObservableCollection<string> TipoDeLinhasAB { get; }
    public ModeloAplicacaoControladorVeiculoGuia ModeloAplicacaoControladorVeiculoGuia { get; }
    #endregion 

    #region metodo sobrescrito
    protected override Task OnRunFinishing() => Task.CompletedTask;
    protected override Task OnRunStarting(Void input) => Task.CompletedTask;
    #endregion 

    #region metodos publicos
    public void ApagarLinhaCurvaSelecionadaGerenciarAb(string selectedLine)
    {
        // Unknown names are ignored; only the first matching entry is removed, although the name
        // is remembered for all later additions.
        if (!TipoDeLinhasAB.Contains(selectedLine)) return;
        tipoDeLinhaABRemovidas.Add(selectedLine);
        TipoDeLinhasAB.RemoveAt(TipoDeLinhasAB.IndexOf(selectedLine));
    }

    public void LinhaSelecionadaABPopUp(string selectedLineAb)
    {
        // Checked against the model's list rather than the displayed copy, so a line hidden in
        // this view can still be selected.
        if (!ModeloAplicacaoControladorVeiculoGuia
                .LinhasAbGuardadas.Contains(selectedLineAb))
            return;
        
        ModeloAplicacaoControladorVeiculoGuia.LinhaAbGuardadaSelecionada = selectedLineAb;
        // The paint command is passed null and runs immediately after the selection is set, so it
        // sees the new value.
        ModeloAplicacaoControladorVeiculoGuia.ComandoPintarLinhaAbGuardadaSelecionada.Execute(null);

        NavigationController.PopAsync(this);
    }
    
    public void FecharPopUpGerenciarAB(string popUpListaVisual)
    {
        // A null argument leaves the popup open; any other value closes it.
        if (popUpListaVisual == null) return;
        NavigationController.PopAsync(this);
    }
    #endregion 

    #region metodos privados

    private void OnLinhasAbGuardadasCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
    {
        switch (e.Action)
        {
            case NotifyCollectionChangedAction.Add:
            {
                // Each added name is shown unless the user hid it earlier, so re-adding a deleted
                // line does not bring it back.
                foreach (string tipoDeLinha in e.NewItems)
                {
                    if (!tipoDeLinhaABRemovidas.Contains(tipoDeLinha))
                    {
                        TipoDeLinhasAB.Add(tipoDeLinha);
                    }
                }
            }
                break;
            
            // Remove, Replace and Move are not handled, so only Add and Reset change the displayed
            // list.
            case NotifyCollectionChangedAction.Reset:
            {
                TipoDeLinhasAB.Clear();
            }
                break;
            
        }
    }
    #endregion 
}
