using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds one button per cargoButton entry. cargoWeight is read with the same index, so it must be
/// at least as long.
/// </summary>
public class CargoList : MonoBehaviour
{
    public Sprite[] cargoButton;    //картинки кнопок
    public Sprite[] cargoView;      //картинки видов корабля
    public float[] cargoWeight;     //вес груза
    public GameObject list;         //кнопка списка
    public GameObject btnTemplate;  //кнопка шаблон

    GameController game;

    //создаем кнопки
    void Start()
    {
        game = GetComponent<GameController>();
        MakeButtons();
    }//Start

    //создаем кнопки
    void MakeButtons()
    {
        //высчитываем требуемую ширину и высоту поля
        float w = list.GetComponent<RectTransform>().rect.width;
        float h = list.GetComponent<RectTransform>().rect.height;
        //высчитываем размер и шаг кнопок
        float size = h / cargoButton.Length;

        //создаем требуемое количество кнопок
        for (int i = 0; i < cargoButton.Length; i++)
        {
            //получаем заготовленную кнопку
            GameObject btn = Instantiate(btnTemplate);
            btn.name = "CargoBtn_" + i;
            btn.SetActive(true);
            //назначаем родителя поля
            btn.transform.SetParent(list.transform);
            //задаем ей размер и положение
            btn.GetComponent<RectTransform>().sizeDelta = new Vector2(w, size);
            // Buttons stack from the anchor by whole button heights. For example, h = 300 with 3
            // buttons gives y = 0, 100 and 200.
            btn.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, size * i);
            //задаем ей действие
            int ii = i;
            btn.transform.GetChild(0).GetComponent<Button>().onClick.AddListener(delegate { OnClick(ii); });
            //задаем ей картинку
            btn.transform.GetChild(0).GetComponent<Image>().sprite = cargoButton[i];
            // The template needs child 0 with Button and Image, and that child's child 0 with
            // Text.
            btn.transform.GetChild(0).GetChild(0).GetComponent<Text>().text = cargoWeight[i].ToString();
        }
    }//MakeButtons

    //действие кнопки - выбор груза
    public void OnClick(int id)
    {
        game.ChooseCargo(id);
    }//OnClick

    //возвращаем вес
    public float GetWeight(int id)
    {
        return cargoWeight[id];
    }//GetWeight

}//class
