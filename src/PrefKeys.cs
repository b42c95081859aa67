/*
 * Holds the PlayerPrefs key strings shared by the menu, level and timer code. Keys ending in an
 * underscore are prefixes that get a level number or an id appended.
 */
#region values
public class PrefKeys
{
    public string currLevel="CURRENT_LEVEL";
    public string levelsFolder="LEVELS/";
    public string music="backgroundMusic";
    public string fxVolume="fxVolume";
    public string level_stat="level_stat_";
    public string level_persent="level_persent_";
    public string level_playes_count="level_plays_count_";
    public string sliderLastPos="Slider_last_pos";
    public string saved_time="saved_time_";
    //hints
    public string myHintsCount="myHinstCount";
    public string idTimeOfNewHint="id_time_of_newHint";
    public string currentHintsCount="current_hints_count";
}
#endregion
