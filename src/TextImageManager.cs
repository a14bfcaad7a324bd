/*
 * Looks up the sprite that shows a given title string, choosing among five Inspector-filled Sprite
 * arrays: two colour variants of theme text and three mission-text sets named classic, double and
 * trick. Each getter compares the title against a fixed chain of exact, case-sensitive strings and
 * returns the array element at a hard-coded index, or null when nothing matches. The index a title
 * maps to differs between some arrays, so each array's order in the Inspector has to follow its
 * own getter.
 */
using UnityEngine;
using UnityEngine.UI;

public class TextImageManager : MonoSingleTon<TextImageManager>
{
    //mission theme text
    public Sprite[] m_array_sprite_theme_yellow;
    /// <summary>
    /// Read by GetThemeText_Brown; like the yellow array it needs at least 19 elements, since the
    /// highest index used is 18.
    /// </summary>
    public Sprite[] m_array_sprite_theme_brown;

    //stage title text
    public Sprite[] m_array_sprite_mission_title;
    //stage explain text
    public Sprite[] m_array_sprite_mission_explain;
    //stage classic
    public Sprite[] m_array_sprite_mission_classic;
    //stage double
    public Sprite[] m_array_sprite_mission_double;
    //stage trick
    public Sprite[] m_array_sprite_mission_trick;

    /// <summary>
    /// A null title throws NullReferenceException because title.Equals is called on it; an empty or
    /// unmatched title returns null, and matches are exact, so "novice" or "Novice " find nothing.
    /// </summary>
    public Sprite GetThemeText_Brown(string title)
    {
        // Example: "Senior1" fails the first seven tests and returns element 7.
        if (title.Equals("Very Easy"))
        {
            // An array shorter than the index reached throws IndexOutOfRangeException rather than
            // returning null.
            return m_array_sprite_theme_brown[0];
        }
        else if (title.Equals("Easy"))
        {
            return m_array_sprite_theme_brown[1];
        }
        else if (title.Equals("Novice"))
        {
            return m_array_sprite_theme_brown[2];
        }
        else if (title.Equals("Beginner1"))
        {
            return m_array_sprite_theme_brown[3];
        }
        else if (title.Equals("Beginner2"))
        {
            return m_array_sprite_theme_brown[4];
        }
        else if (title.Equals("Junior1"))
        {
            return m_array_sprite_theme_brown[5];
        }
        else if (title.Equals("Junior2"))
        {
            return m_array_sprite_theme_brown[6];
        }
        else if (title.Equals("Senior1"))
        {
            return m_array_sprite_theme_brown[7];
        }
        else if (title.Equals("Senior2"))
        {
            return m_array_sprite_theme_brown[8];
        }
        else if (title.Equals("Superior"))
        {
            return m_array_sprite_theme_brown[9];
        }
        else if (title.Equals("Expert"))
        {
            return m_array_sprite_theme_brown[10];
        }
        else if (title.Equals("Rookie1"))
        {
            return m_array_sprite_theme_brown[11];
        }
        else if (title.Equals("Rookie2"))
        {
            return m_array_sprite_theme_brown[12];
        }
        else if (title.Equals("Veteran1"))
        {
            return m_array_sprite_theme_brown[13];
        }
        else if (title.Equals("Veteran2"))
        {
            return m_array_sprite_theme_brown[14];
        }
        else if (title.Equals("Junior"))
        {
            // Junior and Senior without a digit take 15 and 16 here, after the numbered titles,
            // which pushes Novice1 and Novice2 to 17 and 18.
            return m_array_sprite_theme_brown[15];
        }
        else if (title.Equals("Senior"))
        {
            return m_array_sprite_theme_brown[16];
        }
        else if (title.Equals("Novice1"))
        {
            return m_array_sprite_theme_brown[17];
        }
        else if (title.Equals("Novice2"))
        {
            return m_array_sprite_theme_brown[18];
        }
        else
            return null;
    }

    /// <summary>
    /// Same title-to-index table as GetThemeText_Brown, reading the yellow array instead; a change
    /// to one table has to be made in the other to keep both colours aligned.
    /// </summary>
    public Sprite GetThemeText_Yellow(string title)
    {
        if (title.Equals("Very Easy"))
        {
            return m_array_sprite_theme_yellow[0];
        }
        else if (title.Equals("Easy"))
        {
            return m_array_sprite_theme_yellow[1];
        }
        else if (title.Equals("Novice"))
        {
            return m_array_sprite_theme_yellow[2];
        }
        else if (title.Equals("Beginner1"))
        {
            return m_array_sprite_theme_yellow[3];
        }
        else if (title.Equals("Beginner2"))
        {
            return m_array_sprite_theme_yellow[4];
        }
        else if (title.Equals("Junior1"))
        {
            return m_array_sprite_theme_yellow[5];
        }
        else if (title.Equals("Junior2"))
        {
            return m_array_sprite_theme_yellow[6];
        }
        else if (title.Equals("Senior1"))
        {
            return m_array_sprite_theme_yellow[7];
        }
        else if (title.Equals("Senior2"))
        {
            return m_array_sprite_theme_yellow[8];
        }
        else if (title.Equals("Superior"))
        {
            return m_array_sprite_theme_yellow[9];
        }
        else if (title.Equals("Expert"))
        {
            return m_array_sprite_theme_yellow[10];
        }
        else if (title.Equals("Rookie1"))
        {
            return m_array_sprite_theme_yellow[11];
        }
        else if (title.Equals("Rookie2"))
        {
            return m_array_sprite_theme_yellow[12];
        }
        else if (title.Equals("Veteran1"))
        {
            return m_array_sprite_theme_yellow[13];
        }
        else if (title.Equals("Veteran2"))
        {
            return m_array_sprite_theme_yellow[14];
        }
        else if (title.Equals("Junior"))
        {
            return m_array_sprite_theme_yellow[15];
        }
        else if (title.Equals("Senior"))
        {
            return m_array_sprite_theme_yellow[16];
        }
        else if (title.Equals("Novice1"))
        {
            return m_array_sprite_theme_yellow[17];
        }
        else if (title.Equals("Novice2"))
        {
            return m_array_sprite_theme_yellow[18];
        }
        else
            return null;
    }

    /// <summary>
    /// Follows the theme order up to Veteran2 at 14 but has no Junior or Senior entry, so it needs
    /// only 17 elements.
    /// </summary>
    public Sprite GetMissionText_Classic(string title)
    {
        // Example: "Junior" is not in this chain, so it returns null here although the theme
        // arrays map it to 15.
        if (title.Equals("Very Easy"))
        {
            return m_array_sprite_mission_classic[0];
        }
        else if (title.Equals("Easy"))
        {
            return m_array_sprite_mission_classic[1];
        }
        else if (title.Equals("Novice"))
        {
            return m_array_sprite_mission_classic[2];
        }
        else if (title.Equals("Beginner1"))
        {
            return m_array_sprite_mission_classic[3];
        }
        else if (title.Equals("Beginner2"))
        {
            return m_array_sprite_mission_classic[4];
        }
        else if (title.Equals("Junior1"))
        {
            return m_array_sprite_mission_classic[5];
        }
        else if (title.Equals("Junior2"))
        {
            return m_array_sprite_mission_classic[6];
        }
        else if (title.Equals("Senior1"))
        {
            return m_array_sprite_mission_classic[7];
        }
        else if (title.Equals("Senior2"))
        {
            return m_array_sprite_mission_classic[8];
        }
        else if (title.Equals("Superior"))
        {
            return m_array_sprite_mission_classic[9];
        }
        else if (title.Equals("Expert"))
        {
            return m_array_sprite_mission_classic[10];
        }
        else if (title.Equals("Rookie1"))
        {
            return m_array_sprite_mission_classic[11];
        }
        else if (title.Equals("Rookie2"))
        {
            return m_array_sprite_mission_classic[12];
        }
        else if (title.Equals("Veteran1"))
        {
            return m_array_sprite_mission_classic[13];
        }
        else if (title.Equals("Veteran2"))
        {
            return m_array_sprite_mission_classic[14];
        }
        else if (title.Equals("Novice1"))
        {
            // Novice1 is 15 here but 17 in the theme arrays, so the same title uses different
            // positions in different arrays.
            return m_array_sprite_mission_classic[15];
        }
        else if (title.Equals("Novice2"))
        {
            return m_array_sprite_mission_classic[16];
        }
        else
            return null;
    }

    /// <summary>
    /// Only five titles have a double-mission sprite, so the array needs five elements; every other
    /// title, including Junior1 and Senior, returns null.
    /// </summary>
    public Sprite GetMissionText_Double(string title)
    {
        // This is the digit-free title; "Junior1" does not match it.
        if (title.Equals("Junior"))
        {
            return m_array_sprite_mission_double[0];
        }
        else if (title.Equals("Senior1"))
        {
            return m_array_sprite_mission_double[1];
        }
        else if (title.Equals("Senior2"))
        {
            return m_array_sprite_mission_double[2];
        }
        else if (title.Equals("Superior"))
        {
            return m_array_sprite_mission_double[3];
        }
        else if (title.Equals("Novice"))
        {
            // Novice sits at 4 here, while the theme arrays keep it at 2.
            return m_array_sprite_mission_double[4];
        }
        else
            return null;
    }

    /// <summary>
    /// Five titles map to indices 0 to 4 of the trick array; the set differs from the double set,
    /// taking Junior1, Junior2 and Senior where double takes Junior, Senior1 and Senior2.
    /// </summary>
    public Sprite GetMissionText_Trick(string title)
    {
        if (title.Equals("Junior1"))
        {
            return m_array_sprite_mission_trick[0];
        }
        else if (title.Equals("Junior2"))
        {
            return m_array_sprite_mission_trick[1];
        }
        else if (title.Equals("Senior"))
        {
            return m_array_sprite_mission_trick[2];
        }
        else if (title.Equals("Superior"))
        {
            return m_array_sprite_mission_trick[3];
        }
        else if (title.Equals("Novice"))
        {
            // Superior and Novice are the two titles shared with GetMissionText_Double, at the
            // same indices 3 and 4 in both.
            return m_array_sprite_mission_trick[4];
        }
        else
            return null;
    }
}
