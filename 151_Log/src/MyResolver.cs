using System;
using System.Reflection;

namespace Log
{
  class MyResolver
  {
    private string _path;

    /// <summary>
    /// Initializes a new instance of the <see cref="MyResolver"/> class
    /// </summary>
    /// <param name="path">The path to the dll that should be loaded.</param>
    public MyResolver(string path)
    {
      _path = path;
    }

    /// <summary>
    /// This function is a callback used by the .NET framework to handle the type loader exception
    /// </summary>
    /// <param name="sender">the sender</param>
    /// <param name="args">the ResovleEventArgs</param>
    public Assembly ResolveAssembly(object sender, ResolveEventArgs args)
    {
      // This is a prefix match, so any requested assembly whose full name starts with this text is
      // loaded from the one configured path.
      if (args.Name.StartsWith("Evvovik.DataProcessing.Tools.Logging"))
      {
        return Assembly.LoadFrom(_path);
      }
      // Null leaves other assemblies to the runtime's normal failure.
      return null;
    }
  }
}
