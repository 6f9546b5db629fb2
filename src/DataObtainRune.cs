using UnityEngine;

/// <summary>
/// A rune the player owns. Its value is rolled in the fifth of the rune's range that belongs to
/// its grade (0 to 4), so a higher grade always rolls a larger value.
/// </summary>
public class DataObtainRune
{
    public DataRune runeData;
    public int grade;
    public float realValue;
    // Mounting slot 0 to 4, -1 when not mounted.
    public int moutingIndex = -1;
    // Deck the rune is mounted in, -1 when not mounted.
    public int deckIndex = -1;
    public Sprite sprite;

    public DataObtainRune(DataRune runeData, int grade)
    {
        this.runeData = runeData;
        this.grade = grade;
        realValue = runeData.minValue + (runeData.maxValue - runeData.minValue) * (grade + Random.Range(0f, 1f)) / 5f;
        sprite = runeData.sprite;
    }

    public string GradeText()
    {
        return DataBox.GradeText(grade);
    }

    public Color GradeColor()
    {
        return DataBox.GradeColor(grade);
    }

    /// <summary>
    /// Save line: rune row, grade, value, mounting slot, deck.
    /// </summary>
    public override string ToString()
    {
        return string.Join(",", runeData.index, grade, realValue, moutingIndex, deckIndex);
    }
}
