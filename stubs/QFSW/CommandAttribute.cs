// Stand-in for Quantum Console (QFSW.QC): the game only imports the namespace (it marks no commands), so the one type keeps the using valid.
using System;

namespace QFSW.QC
{
    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = true)]
    public sealed class CommandAttribute : Attribute
    {
    }
}
