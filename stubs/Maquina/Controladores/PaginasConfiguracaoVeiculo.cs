// Stand-ins for the maker's vehicle configuration pages: plain pages that keep their input, the
// identity of the controller they configure.
using Solribex.Framework.Aplicacao.Messaging;
using Solribex.Maquina.Mensagens.ModuloControlador.DispositivosControlando.Dados;
using Solribex.Presentation.View;

namespace Solribex.Maquina.Controladores.ModeloAplicacao.Veiculo;

public abstract class PaginaConfiguracaoVeiculo(Bus bus, MessageDialog messageDialog, NavigationController navigationController)
    : ModeloApresentacaoBase<IdentidadeDispositivoControlando, Void>(bus, messageDialog, navigationController)
{
    public IdentidadeDispositivoControlando Entrada { get; private set; }

    protected override Task OnRunStarting(IdentidadeDispositivoControlando input)
    {
        Entrada = input;
        return Task.CompletedTask;
    }

    protected override Task OnRunFinishing() => Task.CompletedTask;
}

public class ModeloApresentacaoConfiguracaoVeiculo<TModelo>(Bus bus, MessageDialog messageDialog, NavigationController navigationController)
    : PaginaConfiguracaoVeiculo(bus, messageDialog, navigationController);

public class ModeloApresentacaoConfiguracaoBarraDeLuz(Bus bus, MessageDialog messageDialog, NavigationController navigationController)
    : PaginaConfiguracaoVeiculo(bus, messageDialog, navigationController);

public class ModeloApresentacaoConfiguracaoImplemento(Bus bus, MessageDialog messageDialog, NavigationController navigationController)
    : PaginaConfiguracaoVeiculo(bus, messageDialog, navigationController);

public class ModeloApresentacaoDeslocamentoAntena(Bus bus, MessageDialog messageDialog, NavigationController navigationController)
    : PaginaConfiguracaoVeiculo(bus, messageDialog, navigationController);

public class ModeloApresentacaoConfiguracaoSecao(Bus bus, MessageDialog messageDialog, NavigationController navigationController)
    : PaginaConfiguracaoVeiculo(bus, messageDialog, navigationController);

public class ModeloApresentacaoConfiguracaoGps(Bus bus, MessageDialog messageDialog, NavigationController navigationController)
    : PaginaConfiguracaoVeiculo(bus, messageDialog, navigationController);
