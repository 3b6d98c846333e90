// The stand-in phone's console (not a real device): reads phone commands on standard input.
// The phone engine it drives lives in stubs/Android; until it is in place this only says so.
System.Console.Error.WriteLine("The stand-in phone is not ready yet.");
return 1;
