namespace ServerModels{
    /// <summary>
    /// The namespace is only imported (UIRandomPathHelper); nothing from it is used.
    /// </summary>
    internal static class ServerModelsNamespace{
    }
}
