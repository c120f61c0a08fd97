// Stand-in for the maker's dependency container: builders of registrations that build on
// Microsoft.Extensions.DependencyInjection. The built container also serves Factory<T> for every
// registered T and a PresenterBase around any registered view model.
using Microsoft.Extensions.DependencyInjection;
using Solribex.Presentation.View;
using Solribex.Presentation.View.UseCase;

namespace Solribex.Infraestrutura.Dependency;

public abstract class ContainerBuilder
{
    public abstract void Register(IServiceCollection services);

    protected static ContainerRegistration CreateSingleton<T>() where T : class =>
        new(typeof(T), services => services.AddSingleton<T>());

    public ServiceProvider Build()
    {
        var services = new ServiceCollection();
        services.AddTransient(typeof(Factory<>));
        services.AddTransient(typeof(PresenterBase<,,>));
        Register(services);
        return services.BuildServiceProvider();
    }
}

public class ImmutableContainerBuilder : ContainerBuilder
{
    private readonly ContainerBuilder[] builders = [];
    private readonly ContainerRegistration[] registrations = [];

    public ImmutableContainerBuilder(IEnumerable<ContainerBuilder> builders) => this.builders = builders.ToArray();

    public ImmutableContainerBuilder(IEnumerable<ContainerRegistration> registrations) =>
        this.registrations = registrations.ToArray();

    public override void Register(IServiceCollection services)
    {
        foreach (var builder in builders) builder.Register(services);
        foreach (var registration in registrations) registration.Register(services);
    }
}

public sealed class ContainerRegistration(Type service, Action<IServiceCollection> register)
{
    public Type Service { get; } = service;

    public static ContainerRegistration CreateInstance<T>(T instance) where T : class =>
        new(typeof(T), services => services.AddSingleton(instance));

    public void Register(IServiceCollection services) => register(services);
}

public static class ContainerRegistrationExtensions
{
    /// <summary>Also registers each class under its interfaces, resolving to the same instance.</summary>
    public static IEnumerable<ContainerRegistration> WithAbstractions(this IEnumerable<ContainerRegistration> registrations)
    {
        foreach (var registration in registrations)
        {
            yield return registration;
            foreach (var abstraction in registration.Service.GetInterfaces())
                yield return new ContainerRegistration(abstraction,
                    services => services.AddSingleton(abstraction, provider => provider.GetRequiredService(registration.Service)));
        }
    }
}

/// <summary>Disposes everything added to it, once.</summary>
public sealed class ImmutableDisposableContainer : IDisposable
{
    private readonly List<IDisposable> itens = new();

    public void Add(IDisposable item) => itens.Add(item);

    public void Dispose()
    {
        foreach (var item in itens) item.Dispose();
        itens.Clear();
    }
}
