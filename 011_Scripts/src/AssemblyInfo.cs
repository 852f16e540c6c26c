using System.Reflection;

[assembly: AssemblyVersion("0.7.0.0")]
