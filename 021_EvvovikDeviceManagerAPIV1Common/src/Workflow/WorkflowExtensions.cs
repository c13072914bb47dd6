namespace Evvovik.DeviceManager.API.V1.Common.Workflow
{
    using Evvovik.DeviceManager.API.V1.Common.Modularity;

    /// <summary>
    ///     Provides extension methods to register types for workflows.
    /// </summary>
    public static class WorkflowExtensions
    {
        /// <summary>
        /// Registers type <typeparamref name="TWorkflow"/> as <see cref="IWorkflowStep"/> for dependency injection.
        /// </summary>
        /// <typeparam name="TWorkflow">The type of the workflow.</typeparam>
        /// <param name="container">The container to register the type with.</param>
        public static void RegisterWorkflowType<TWorkflow>(this IIoCContainer container) where TWorkflow : IWorkflowStep
        {
            // The registration name is the simple type name, so two workflow types with the same
            // name in different namespaces share one name in the container.
            container.RegisterSingleton<IWorkflowStep, TWorkflow>($"{typeof(TWorkflow).Name}");
        }

        /// <summary>
        /// Registers type <typeparamref name="TStep"/> as <see cref="ISubWorkflowStep"/> for dependency injection.
        /// </summary>
        /// <typeparam name="TStep">The type of the subworkflow step.</typeparam>
        /// <param name="container">The container to register the type with.</param>
        public static void RegisterSubWorkflowStep<TStep>(this IIoCContainer container)
            where TStep : ISubWorkflowStep
        {
            // Named by simple type name like workflow types; each step type resolves to one shared
            // singleton instance.
            container.RegisterSingleton<ISubWorkflowStep, TStep>($"{typeof(TStep).Name}");
        }
    }
}
