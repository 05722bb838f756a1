namespace Types
{
    // Main menu screens
    public enum GameMenuType
    {
        MainMenu,

        // Multiplayer begin
        MultiplayerAuthenticate, // Only one player can be logged in
        MultiplayerMatchmaking,
        PlayerSelection,
        AvatarSelection,
        DifficultySelection,
        LoadingScreen,
        // Multiplayer end

        // Challenge CPU begin
        ChallengeCpuScreen,
        // Challenge CPU end

        ChallengeCpu = ChallengeCpuScreen,
        /// <summary>
        /// This name and ChallengeCpu above differ only in case, and both equal ChallengeCpuScreen
        /// (7).
        /// </summary>
        ChallengeCPU = ChallengeCpuScreen,
        RoomType = LoadingScreen // the game is set up: load it
    }
}
