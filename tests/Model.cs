using System.Collections.Generic;
using System.IO;
using System.Linq;
using RevitHost;
using Xunit;

// The Revit stand-in keeps one session, one event queue and one mouse, as Revit does.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace RalbeTec.Tests
{
    /// <summary>
    /// A stand-in Revit session on a small model, with the add-in loaded from its manifest.
    /// Elements: 1 level, 2 active plan view (window 100..500 x 100..400 pixels over 0..40 x 0..30 feet),
    /// 3 pipe type, 4 piping system, 5 line pattern "Center"; what a test adds starts at 6.
    /// </summary>
    internal static class Model
    {
        private const string Base = "level \"Level 1\" 0\nview \"Level 1\" 1\nwindow 100 100 500 400 0 0 40 30\n"
            + "pipetype \"Standard\"\npipingsystem \"Domestic Cold Water\"\nlinepattern \"Center\"\n";

        public static Session Open(string model = "", string start = Base)
        {
            var session = Session.Open(start + model);
            session.LoadManifest(Path.Combine(Path.GetDirectoryName(typeof(Model).Assembly.Location), "RalbeTec.addin"));
            return session;
        }

        public static List<T> All<T>(this Session session) => session.Document.Elements.Values.OfType<T>().ToList();
    }
}
