// Stand-in for Quantum Console (QFSW.QC): the [Command] attribute that marks console commands; no console runs here.
using System;

namespace QFSW.QC
{
    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = true)]
    public sealed class CommandAttribute : Attribute
    {
        public readonly string Alias;
        public CommandAttribute(string alias = null) { Alias = alias; }
    }
}
