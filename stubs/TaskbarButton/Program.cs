// Stand-in for the taskbar button that summons the menu: it connects to the menu's pipe
// "CSMenu" and exits.
using System.IO.Pipes;

namespace TaskbarButton
{
    static class Program
    {
        static void Main()
        {
            using (NamedPipeClientStream pipe = new NamedPipeClientStream(".", "CSMenu", PipeDirection.In))
            {
                pipe.Connect(5000);
            }
        }
    }
}
