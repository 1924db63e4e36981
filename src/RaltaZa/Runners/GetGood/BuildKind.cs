namespace RaltaZa.Runners.GetGood
{
    public enum BuildKind
    {
        LastPinned, LastSuccessful
    }
}
