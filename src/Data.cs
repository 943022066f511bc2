/*
 * Declares shared enumerations for language, vehicle type, accessory, age, gender, color and
 * clothing length. Each starts with NONE = 0, so a default or unset value reads as NONE, and the
 * other members take 1, 2, 3 and so on in declaration order.
 */
using System.Runtime.Serialization.Json;
using System.Windows;
using Newtonsoft.Json.Linq;
using VideoOS.Platform;
using VideoOS.Platform.Data;

namespace CommonLibrary
{
    /// <summary>
    /// Values are implicit, so inserting a member renumbers every member after it; as declared,
    /// ENGLISH is 1 and TURKISH is 30.
    /// </summary>
    public enum LANGUAGE_TYPE
    {
        NONE = 0,
        ENGLISH,
        KOREAN,
        ARABIC,
        BULGARIAN,
        CHINESE,
        CROATIAN,
        CZECH,
        DANISH,
        DUTCH,
        FINNISH,
        FRENCH,
        GERMAN,
        HEBREW,
        HINDI,
        HUNGARIAN,
        ICELANDIC,
        ITALIAN,
        JAPANESE,
        NORWEGIAN,
        PERSIAN,
        POLISH,
        PORTUGUESE,
        RUSSIAN,
        SERBIAN,
        SLOVAK,
        SPANISH,
        SWEDISH,
        TAIWANESE,
        THAI,
        TURKISH
    };

    public enum VEHICLE_TYPE
    {
        NONE = 0,
        CAR,
        BUS,
        TRUCK,
        MOTORCYCLE,
        BICYCLE,
        TRAIN
    };

    public enum ACCESSORY
    {
        NONE = 0,
        WEAR,
        NOT
    };

    public enum AGE
    {
        NONE = 0,
        YOUNG,
        ADULT,
        MIDDLE,
        SENIOR
    };

    public enum GENDER
    {
        NONE = 0,
        FEMALE,
        MALE
    };

    public enum COLOR
    {
        NONE = 0,
        BLACK,
        GRAY,
        WHITE,
        RED,
        ORANGE,
        YELLOW,
        GREEN,
        BLUE,
        PURPLE
    };

    public enum CLOTHING_LENGTH
    {
        NONE = 0,
        LONG,
        SHORT
    };
}
