public enum GameState {
    Game,
    Lose
}
