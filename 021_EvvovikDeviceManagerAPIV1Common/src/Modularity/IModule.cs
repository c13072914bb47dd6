namespace Evvovik.DeviceManager.API.V1.Common.Modularity
{
    /// <summary>
    /// Defines a loadbale module for the application.
    /// </summary>
    public interface IModule
    {
        /// <summary>
        /// This method is called for each module on the application startup and should be used to register the IoC types of the module.
        /// </summary>
        /// <remarks>
        /// IMPORTANT: All modules REQUIRE a default constructor and should not contain any logic except registrations in the IoC as no other modules or services
        /// are aware about the modules capabilities and services exported at the time this method is executed.
        /// </remarks>
        /// <param name="ioCContainer">The instance reference to the applications IoC container.</param>
        void RegisterTypes(IIoCContainer ioCContainer);

        /// <summary>
        /// This method is called once when the module is loaded. In case another module has registered any services to be used
        /// in a module they have been fully registered at the time this method is called.
        /// </summary>
        /// <param name="ioCContainer">The instance reference to the applications IoC container.</param>
        void OnInitialized(IIoCContainer ioCContainer);

        /// <summary>
        /// This method is called after each module has been initialized. Modules that must be loaded in a specific order to apply a state or inject something
        /// into the application should use this method instead of the OnInitialized() method.
        /// </summary>
        /// <param name="ioCContainer">The instance reference to the applications IoC container.</param>
        void Run (IIoCContainer ioCContainer);
    }
}
