// The members of Caliburn.Micro's WPF part (stubs/Caliburn.Micro, net10.0-windows) that 046's
// AutofacBootstrapper names, without WPF, so that its registration runs here.
namespace Caliburn.Micro;

public abstract class BootstrapperBase
{
    protected BootstrapperBase(bool useApplication)
    {
    }

    protected virtual void Configure()
    {
    }

    protected virtual object GetInstance(Type service, string key) => null;

    protected virtual IEnumerable<object> GetAllInstances(Type service) => [];

    protected virtual void BuildUp(object instance)
    {
    }

    protected virtual void OnExit(object sender, EventArgs e)
    {
    }
}

public interface IWindowManager;

public class WindowManager : IWindowManager;
