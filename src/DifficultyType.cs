// Stored as the int LoadInScenes.Difficulty (0..2).
public enum DifficultyType
{
    Easy,
    Normal,
    Hard
}
