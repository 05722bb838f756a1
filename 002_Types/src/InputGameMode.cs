namespace Types
{
    /// <summary>
    /// None is 7, not 0, so a default InputGameMode is Board. GameOver, NoInput, Locked, Travelling
    /// and POPUP are all Freeze (3).
    /// </summary>
    public enum InputGameMode
    {
        Board,
        Building,
        Weekend,
        Freeze,
        PlayerInformation,
        Tutorial,
        Comic,
        None,
        Menu,
        PlayerTurn,
        PostRoll,

        BOARD = Board,
        Overview = Board,
        Input = Board,
        HighlightedBuilding = Board,
        BuildingMenu = Building,
        PLAYER_WIDGET = Weekend, // the weekend cards, shown in the player widget
        GameOver = Freeze, // the no-input mode of the keyboard and mouse controllers
        NoInput = Freeze,
        Locked = Freeze,
        Travelling = Freeze,
        POPUP = Freeze,
        Information = PlayerInformation,
        PlayerInfo = PlayerInformation
    }
}
