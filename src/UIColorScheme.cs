/*
 * Tags a UI object with a color group and writes or reads its color through the Image color, the
 * Button normal color or the Text color, as chosen by three flags. The group name also works as a
 * string key, converted to text and parsed back. SetColor paints every enabled target.
 * GetColorData returns one color, and a later check overwrites an earlier one. The component
 * destroys itself in Start, so it is usable only before that.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIColorScheme : MonoBehaviour
{
    //Тип группы в цветовой схеме
    public enum ColorType
    {
        None,
        CharacterPanel,
        CircleMap,
        Vehicle,
        MobileJoystick,
        SliderAchivment,
        SliderLoadingMenu,
        SliderLoadingGame,
        SliderSettings,
        SettingsRowDown,
        TextLoadingMenu,
        TextPatrons
    }
    //Настройка типа цвета
    public ColorType colorType;

    public bool colorButtonNormal;
    public bool colorText;
    public bool colorImage = true;// если нужно окрасить картинку

    //Получение ключа для отправки в MemoryCash
    public string GetKeyUIColor()
    {
        // Returns the enum member name, for example "Vehicle", which SetKeyUIColor parses back.
        return colorType.ToString();
    }

    public void SetKeyUIColor(string key)
    {
        // Enum.Parse is case-sensitive here and throws for a name that is not in ColorType.
        colorType = (ColorType)System.Enum.Parse(typeof(ColorType), key);
    }

    //Окращиваем UI, пишем сюда добавление новых типов окрашивания, добавлять в начало
    public void SetColor(Color color)
    {
        bool active = false;
        if (colorImage)
        {
            if (GetComponent<Image>() == null) print("Not find Image " + gameObject.name);
            GetComponent<Image>().color = color;
            active = true;
        }
        if (colorButtonNormal)
        {
            if(GetComponent<Button>()== null) print("Not find button " + gameObject.name);
            // ColorBlock is a struct, so it is copied, changed and assigned back whole.
            var colorKey = GetComponent<Button>().colors;
            colorKey.normalColor = color;
            GetComponent<Button>().colors = colorKey;
            active = true;
        }
        if (colorText)
        {
            if (GetComponent<Text>() == null) print("Not find Text " + gameObject.name);
            GetComponent<Text>().color = color;
            active = true;
        }

        // This is reached only when all three flags are off; nothing is painted.
        if (active == false)
        {
            print("Not find active checkBox " + gameObject.name);
        } 
    }

    public Color GetColorData()
    {
        bool active = false;
        // White is returned when no flag is set.
        Color color = Color.white;
        if (colorImage)
        {
            if (GetComponent<Image>() == null) print("Not find Image " + gameObject.name);
            color = GetComponent<Image>().color;
            active = true;
        }
        if (colorButtonNormal)
        {
            if (GetComponent<Button>() == null) print("Not find button " + gameObject.name);
            color = GetComponent<Button>().colors.normalColor;
            active = true;
        }
        // When several flags are on, Text wins over Button, which wins over Image.
        if (colorText)
        {
            if (GetComponent<Text>() == null) print("Not find Text " + gameObject.name);
            color = GetComponent<Text>().color;
            active = true;
        }

        if (active == false)
        {
            print("Not find active checkBox " + gameObject.name);
        }

        return color;
    }

    void Start () {
        Destroy(this);
    }
}
