// The phone-host stand-in's start: `dotnet run --project stubs/PhoneHost -- [--data FOLDER]`,
// then one command a line on standard input (see README).
using PhoneHost;

var data = args.SkipWhile(a => a != "--data").Skip(1).FirstOrDefault() ?? Path.Combine(Environment.CurrentDirectory, "phone-data");
var phone = new Phone(data, Console.Out);
phone.Start();
Console.WriteLine("phone started; data in " + Path.GetFullPath(data));
string line;
while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
{
    Console.WriteLine("> " + line);
    phone.Execute(line);
}
