/*
 * Builds the guide core's dependency container by handing the base ImmutableContainerBuilder a
 * sequence of nested builders. GetBuilders yields one of them, the view-model builder. That
 * builder registers each screen, pop-up and selector type of the guide through CreateSingleton.
 * Nothing here resolves or builds instances; it only lists registrations for the base class to
 * consume.
 */
using System.Collections.Generic;
using Solribex.Infraestrutura.Dependency;
using Solribex.Maquina.Controladores.Guide.Core.ViewModel.Configuracao;
using Solribex.Maquina.Controladores.Guide.Core.ViewModel.Informacao;
using Solribex.Maquina.Controladores.Guide.Core.ViewModel.PopUp.AlarmesPopUp;
using Solribex.Maquina.Controladores.Guide.Core.ViewModel.PopUp.AvisosPopUp;
using Solribex.Maquina.Controladores.Guide.Core.ViewModel.PopUp.ListaDeLinhasPopUp;
using Solribex.Maquina.Controladores.Guide.Core.ViewModel.Principal;
using Solribex.Maquina.Controladores.Guide.Core.ViewModel.Principal.ModuloVeiculoGuia;
using Solribex.Maquina.Controladores.Guide.Core.ViewModel.Principal.ModuloVeiculoNenhum;
using Solribex.Maquina.Controladores.Guide.Core.Workers;
using Solribex.Maquina.Controladores.ModeloAplicacao.Veiculo;

namespace Solribex.Maquina.Controladores.Guide.Core.InversaoDependencia;

public class GuideCoreContainerBuilder : ImmutableContainerBuilder
{
    #region Public Constructors

    /// <summary>
    /// GetBuilders is an iterator, so the nested builder is not constructed here but only when the
    /// base class enumerates the sequence it receives.
    /// </summary>
    public GuideCoreContainerBuilder() : base(GetBuilders())
    { }

    #endregion

    #region Private Methods

    /// <summary>
    /// Each yield adds one builder whose registrations join this container; a builder class
    /// declared below takes part only once it is yielded here.
    /// </summary>
    private static IEnumerable<ContainerBuilder> GetBuilders()
    {
        // Currently the single entry, so the container holds exactly the registrations listed in
        // ViewModelsContainerBuilder.
        yield return new ViewModelsContainerBuilder();
    }

    #endregion

    #region Private Classes

    private sealed class LocalServicesContainerBuilder : ImmutableContainerBuilder
    {
        #region Public Constructors

        public LocalServicesContainerBuilder() : base(GetContainerRegistrations().WithAbstractions())
        { }

        #endregion

        #region Private Methods

        private static IEnumerable<ContainerRegistration> GetContainerRegistrations()
        {
            yield return CreateSingleton<ServicoRelogio>();
        }

        #endregion
    }

    /// <summary>
    /// The registration sequence goes to the base constructor as it is, with no WithAbstractions
    /// step applied.
    /// </summary>
    private sealed class ViewModelsContainerBuilder : ImmutableContainerBuilder
    {
        #region Public Constructors

        public ViewModelsContainerBuilder() : base(GetContainerRegistrations())
        { }

        #endregion

        #region Private Methods

        /// <summary>
        /// The Guia and Nenhum vehicle groups mirror each other: four central-content view models
        /// (navegação, configuração, operação, relatório) followed by that module's selector.
        /// </summary>
        private static IEnumerable<ContainerRegistration> GetContainerRegistrations()
        {
            yield return CreateSingleton<ConfiguracaoVeiculoGpsViewModel>();
            yield return CreateSingleton<InformacaoDoSistemaViewModel>();
            yield return CreateSingleton<InformacaoDoGpsViewModel>();
            yield return CreateSingleton<AtencaoApagarContornoPopUpViewModel>();
            yield return CreateSingleton<AtencaoApagarRecortePopUpViewModel>();
            yield return CreateSingleton<AtencaoCriarBordaduraPopUpViewModel>();
            yield return CreateSingleton<AtencaoCriarContornoPopUpViewModel>();
            yield return CreateSingleton<AtencaoCriarNovoAbPopUpViewModel>();
            yield return CreateSingleton<AtencaoCriarRecortePopUpViewModel>();
            yield return CreateSingleton<AtencaoRedefinirBordaduraPopUpViewModel>();
            yield return CreateSingleton<AvisoInverterLeituraDoSensorPopUpViewModel>();
            yield return CreateSingleton<PaginaListaDeLinhasABPopUpViewModel>();
            yield return CreateSingleton<AlarmeGpsPopUpViewModel>();
            yield return CreateSingleton<ConteudoCentralNavegacaoVeiculoGuiaViewModel>();
            yield return CreateSingleton<ConteudoCentralConfiguracaoVeiculoGuiaViewModel>();
            yield return CreateSingleton<ConteudoCentralOperacaoVeiculoGuiaViewModel>();
            yield return CreateSingleton<ConteudoCentralRelatorioVeiculoGuiaViewModel>();
            yield return CreateSingleton<SeletorVeiculoGuia>();
            yield return CreateSingleton<ConteudoCentralNavegacaoVeiculoNenhumViewModel>();
            yield return CreateSingleton<ConteudoCentralConfiguracaoVeiculoNenhumViewModel>();
            yield return CreateSingleton<ConteudoCentralOperacaoVeiculoNenhumViewModel>();
            yield return CreateSingleton<ConteudoCentralRelatorioVeiculoNenhumViewModel>();
            yield return CreateSingleton<SeletorVeiculoNenhum>();
            yield return CreateSingleton<TelaAplicativosViewModel>();
            
            // Only this closed generic type is registered; another type argument for
            // ModeloApresentacaoConfiguracaoVeiculo would need its own entry.
            yield return CreateSingleton<ModeloApresentacaoConfiguracaoVeiculo<ModeloAplicacaoControladorVeiculoGuia>>();
        }

        #endregion
    }

    #endregion
}
