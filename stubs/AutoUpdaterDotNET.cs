namespace AutoUpdaterDotNET
{
    // Stand-in for the AutoUpdater.NET package, which is not served here. MainForm.cs only says
    // "using AutoUpdaterDotNET;" and calls nothing of it.
}
