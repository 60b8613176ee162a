#:project ../src/Crypto.csproj
// Encrypts a hex text with a passphrase and decrypts it again: dotnet run example/Example.cs -- <passphrase> <hex>
var crypto = new DORTELIO.Shared.Crypto.Crypto(args[0]);
string enctext = crypto.Encrypt(args[1]);
Console.WriteLine(enctext);
Console.WriteLine(crypto.Decrypt(enctext));
