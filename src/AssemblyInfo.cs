using System;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

[assembly: AssemblyTitle("SyvoTo/Z8Fix")]
[assembly: AssemblyDescription("Word/PowerPoint stamping or watermarking and PDF/Excel stamping/inserting tool.")]
[assembly: AssemblyConfiguration("SyvoTo")]
[assembly: AssemblyCompany("BRILAZA SDN BHD")]
[assembly: AssemblyProduct("SyvoTo 12 & 9 & 7 & 6")]
[assembly: AssemblyCopyright("Copyright © BRILAZA SDN BHD 2014")]
[assembly: AssemblyTrademark("BRILAZA SyvoTo")]
[assembly: AssemblyCulture("")]
[assembly: ComVisible(false)]
[assembly: CLSCompliant(true)]
// Version information for an assembly consists of the following four values:
//
//      Major Version
//      Minor Version 
//      Build Number
//      Revision
//
[assembly: AssemblyVersion("2013.3.17.1")]
