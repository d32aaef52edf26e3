/*
 * Carries one string in an event's arguments; the Preferences command handler reads it to choose
 * an option group.
 */
namespace PrinoRia.ProjectPackage
{
    using System;

    /************************************************************************/

    public class SimpleStringEventArgs : EventArgs
    {
        public string Arg { get; private set; }

        public SimpleStringEventArgs(string arg)
        {
            Arg = arg;
        }
    }
}
