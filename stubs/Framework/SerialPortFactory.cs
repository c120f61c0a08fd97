// Stand-in for the maker's native layer: lists the machine's serial ports through System.IO.Ports.
using System.IO.Ports;

namespace Solribex.Framework.Infraestrutura.Native;

public class SerialPortFactory
{
    public virtual IEnumerable<string> GetPortNames() => SerialPort.GetPortNames();
}
