// The test project calls the program's internal classes (__Global, the records and queries).
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("Tests")]
