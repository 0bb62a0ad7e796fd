using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

// General Information about an assembly is controlled through the following 
// set of attributes. Change these attribute values to modify the information
// associated with an assembly.
[assembly: AssemblyTitle("Cipher Breaker")]
[assembly: AssemblyDescription("Cipher Breaker allows the cracking of manual cipher methods" +
    " such as substitution, transposition, Playfair and Vigenere.")]
[assembly: AssemblyConfiguration("")]
[assembly: AssemblyCompany("Briverel Systems")]

[assembly: ComVisible(false)]

//The following GUID is for the ID of the typelib if this project is exposed to COM
[assembly: Guid("bb0abfc7-fdbb-4f25-9a9a-83bc51a65257")]

// Version information for an assembly consists of the following four values:
//
//      Major Version
//      Minor Version 
//      Build Number
//      Revision
//
[assembly: AssemblyVersion("3.2.0.0")]
[assembly: AssemblyFileVersion("3.2.0.0")]
