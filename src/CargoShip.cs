using UnityEngine;

public class CargoShip : MonoBehaviour
{
    public float space = 10;    //грузоподъемность
    public int sizeX = 3;       //количество ячеек по горизонтали
    public float prosadka = 1;  //максимальная просадка корабля при загрузке
    int slot;                   //для проверки количества загруженных контейнеров
    float loaded;               //сколько груза загружено
    float speed = 50;           //скорость корабля
    public float tX;                 //точка назначения по Ох
    public float fY;                 //точка старта по Оу
    public float tY;                 //точка назначения по Оу
    public float kX;                 //ускорение по Ох
    public float step;               //шаг к цели по Ох
    public Spawner spawn;       //спаунер
    Transform tr;               //трансформ
    bool isDocked;              //причален
    bool isAtSea;               //у кого то причалива
    public AudioSource SoundUnderwater; //звук проседания под водой
    public AudioSource SoundGudok;      //звук отбывания корабля
    public AudioSource SoundCargo;      //звук погрузки
    GameController game;                //кнтроллер игры

    private void Awake()
    {
        // Set in Awake so game exists before FixedUpdate runs. The main camera must carry
        // GameController.
        game = Camera.main.GetComponent<GameController>();
    }//Awake

    void Start()
    {
        tr = transform;
        slot = 0;
    }//Start

    //корабль отправляется и причаливает в порту
    public void GoToHarbor(Transform harbor, float fX)
    {
        gameObject.SetActive(true);

        kX = 1;
        // tr is set here as well because this can run before Start on an inactive ship.
        tr = transform;
        tr.position = new Vector3(fX, harbor.position.y, harbor.position.z);   
        tX = harbor.position.x;
        tY = tr.position.y;
        fY = tY;
        // Spread over 100 fixed updates. The departure in GoToSea uses 50.
        step = (tX - fX) / 100;
        loaded = 0;
        slot = 0;
        isDocked = false;
        isAtSea = true;
    }//GoToHarbor

    //погрузка
    public void Load(float load, GameObject container, float w, float h)
    {
        loaded += load;
        // Row is slot / sizeX and column is slot % sizeX, shifted by sizeX/2. Slot 4 with sizeX 3
        // gives height 1.5h and x offset 0.
        container.GetComponent<Container>().Go(transform, h * (Mathf.Ceil(slot/sizeX)+0.5f), transform.position + new Vector3(w * (slot%sizeX - sizeX/2), 4, 0));
        SoundCargo.Play();
        slot++;
        // Only weight strictly above space sinks. Otherwise the hull settles proportionally: 5 of
        // 10 with prosadka 1 lowers it by 0.5.
        if (loaded > space)
        {
            spawn.NonHarbor();
            SoundUnderwater.Play();
            GetComponent<Animator>().Play("GoDown");
        }
        else tY = -(loaded / space * prosadka) + fY;
    }//Load

    public void Failed()
    {
        gameObject.SetActive(false);
        spawn.Loose();
    }//Failed

    //отправка в открытое море
    public float GoToSea(float tX)
    {
        gameObject.SetActive(true);
        spawn.NonHarbor();
        kX = 1;
        this.tX = tX;
        step = (this.tX - tr.position.x) / 50;
        SoundGudok.Play();
        isAtSea = false;
        return loaded;
    }//GoToSea

    void FixedUpdate()
    {
        if (!game.isPaused)
        {
            // GoToSea leaves isDocked true, so AtHarbor fires only once per GoToHarbor.
            if (Mathf.Abs(tX - tr.position.x) < Mathf.Abs(step * 2))
            {
                if (!isDocked)
                {
                    step = 0;
                    isDocked = true;
                    spawn.AtHarbor();
                }
                if (!isAtSea)
                {
                    isAtSea = true;
                    gameObject.SetActive(false);
                }
            }
            // Height closes 1/50 of the remaining gap each step.
            tr.position += new Vector3(step, (tY - tr.position.y) / speed, 0);
        }
    }//FixedUpdate

}//class
