using System;
using CVRPlus_USER_USB;

// Builds the set-clock report from the local time, as a caller would before sending it.
DateTime now = DateTime.Now;
byte[] setClock = USBCOMMClass.SendDateTime(now.ToString("yy"), now.ToString("MM"), now.ToString("dd"), now.ToString("HH"), now.ToString("mm"));
Console.WriteLine("Set-clock report (0x82): " + BitConverter.ToString(setClock));

// A read-clock reply laid out as the device answers it: command 0x83, the same fields at bytes 2-11.
byte[] reply = new byte[65];
reply[1] = 0x83;
Array.Copy(setClock, 2, reply, 2, 10);
if (USBCOMMClass.GetDateTimeResults(reply, out _, out _, out _, out _, out _, out string date, out string time) != 1)
    throw new InvalidOperationException("the reply is not a read-clock reply");
Console.WriteLine($"Read-clock reply (0x83) holds {date} {time}");
