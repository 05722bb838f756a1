namespace Types
{
    public enum InputGameMode
    {
        Board,
        Building,
        Weekend,
        Freeze,
        PlayerInformation,
        Tutorial,
        Comic
    }
}
