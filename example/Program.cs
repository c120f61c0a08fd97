// Starts the guidance core as its host app would: builds the container from the host's builder and
// GuideCoreContainerBuilder, runs the guide screen (or, with "nenhum", the no-vehicle screen) with a
// device session through the NavigationController, then prints the screen shown and the messages the
// dialogs got.
using Microsoft.Extensions.DependencyInjection;
using Solribex;
using Solribex.Host;
using Solribex.Infraestrutura.Dependency;
using Solribex.Maquina.Controladores.Guide.Core.InversaoDependencia;
using Solribex.Maquina.Controladores.Guide.Core.ViewModel;
using Solribex.Maquina.Controladores.Guide.Core.ViewModel.Principal.ModuloVeiculoGuia;
using Solribex.Maquina.Controladores.Guide.Core.ViewModel.Principal.ModuloVeiculoNenhum;
using Solribex.Maquina.Mensagens.ModuloCapacidade.Dispositivos.Dados;
using Solribex.Maquina.Mensagens.ModuloOperacao.SessoesDeTrabalho.Dados;
using Solribex.Maquina.Mensagens.ModuloOperacao.SessoesDoDispositivo.Dados;
using Solribex.Mathematics.Model.Dimensions.Length;
using Solribex.Presentation.View;
using Solribex.Presentation.View.UseCase;

using var container = new ImmutableContainerBuilder(new ContainerBuilder[]
{
    new HostContainerBuilder(),
    new GuideCoreContainerBuilder()
}).Build();

var sessao = new SessaoDoDispositivo(new IdentidadeSessaoDoDispositivo(new IdentidadeDispositivo(1)),
    new SessaoDeTrabalho([new SessaoDeTrabalhoSecao(new Metre(3)), new SessaoDeTrabalhoSecao(new Metre(3))]));
var navegacao = container.GetRequiredService<NavigationController>();

var tela = args.FirstOrDefault() == "nenhum" ? Iniciar<SeletorVeiculoNenhum>() : Iniciar<SeletorVeiculoGuia>();

Console.WriteLine($"Tela: {tela.GetType().Name}, conteúdo {tela.EnumTiposDeTelas} ({tela.ConteudoAtual.GetType().Name})");
// The dialogs print each message as they get it; this counts them.
Console.WriteLine($"Mensagens dos diálogos: {container.GetRequiredService<MessageDialog>().Mensagens.Count}");

ISeletorModeloApresentacaoVeiculo Iniciar<TTela>()
    where TTela : ModeloApresentacaoBase<SessaoDoDispositivo, Solribex.Void>, ISeletorModeloApresentacaoVeiculo
{
    var presenter = container.GetRequiredService<PresenterBase<TTela, SessaoDoDispositivo, Solribex.Void>>();
    _ = navegacao.PushAsync(presenter, sessao);
    return presenter.ModeloApresentacao;
}
