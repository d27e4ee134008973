/*
 * Holds tool version constants, with missing-XML-doc warning 1591 suppressed around them.
 */
#pragma warning disable 1591

internal class ProcessedByFody
{
    internal const string FodyVersion = "6.5.5.0";
	internal const string Costura = "5.7.0";
}

#pragma warning restore 1591
