/*
 * Holds scene-wide game state and UI behind the static gameController instance set in Awake: the
 * player's money, timed on-screen messages, two world-anchored popups (the right-click menu and
 * the angry face) and the spawning of customer NPCs. Other scripts call its public methods to send
 * a message or show a popup; Update then ages each one by Time.deltaTime and hides it when its
 * time runs out. Rule messages vanish 0.1 s after their last send, so callers resend them each
 * frame. Right clicks are read here too and open the menu over a clicked cargo spot.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class GameController : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so other scripts can use it from their Start onward; a second GameController
    /// in the scene would replace it.
    /// </summary>
    public static GameController gameController;
    private void Awake()
    {
        gameController = this;
    }

    public GameObject marreta;
    public GameObject GOMensagem;
    public GameObject MainMensagem;

    public enum Estrutura
    {
        Serradeira,
        Bancada,
    }
    public enum Recurso
    {
        Madeira,
        Galho,
        Metal,
    }

    //--------------------------------------

    [Header("Prefabs de Itens")]
    public List<Item> listaItem;

    [Header("Prefabs Recursos")]
    public GameObject GOMadeira;
    
    [Header("Prefabs de Estruturas")]
    public GameObject estruturaBancada;
    public GameObject bancada;
    public GameObject bancadaFicticia;
    

    //--------------------------------------

    private int CarteiraPlayer;
    public Text textCarteiraPlayer;

    public Transform CanvasUI;

    [SerializeField] private GameObject textMensagemRegra;
    private string stringMensagemRegra;
    public float timerUpdatingMensagemRegra = 0;

    [SerializeField] private GameObject textMensagemEvento;
    private string stringMensagemEvento;
    public float timerUpdatingMensagemEvento = 0;

    //--------------------------------------

    [Header("Clientes")]
    public bool instanciarClientes;
    public GameObject cliente1; //Cliente Prefab

    [Header("Rotas Cliente")]
    public List<Transform> RotasCliente;
    public float intervaloInstancCliente;
    private float timerInstantCliente;

    //--------------------------------------

    [Header("UI Cara de bravo")]
    [SerializeField] private RectTransform canvasCaraBravo;
    private Transform posBarraCaraBravo;
    private float timerUpdatingCaraBravo;
    //--------------------------------------





    //--------------------------------------

    [Header("UI Menu botao direito")]
    [SerializeField] private RectTransform canvasMenuBotaoDireito;
    private Transform posMenuBotaoDireito;
    private float timerUpdatingMenuBotaoDireito;

    //--------------------------------------

    [Header("UI InventarioUI")]
    public GameObject slotInventarioUIPrefab;

    //--------------------------------------
    [Header("UI Mensagens")]
    [SerializeField] private GameObject textMensagemRegraEstrutura;
    private string stringMensagemRegraEstrutura;
    public float timerUpdatingMensagemRegraEstrutura = 0;






    void Start()
    {   
        // Spawns one customer on the first route carrying the first item, so RotasCliente and
        // listaItem must each hold at least one entry. Nothing spawns while instanciarClientes is
        // false.
        Instanciarcliente(cliente1, RotasCliente[0], listaItem[0]);
    }

    void Update()
    {
        if(Input.GetKeyDown(KeyCode.Escape) && Inventario.inventario.abrirInventarioPlayer == false)
        {
            Application.Quit();
        }


        ConfigCaraBravo();
        ExibirMensagemRegra();
        ExibirMensagemRegraEstrutura();
        ExibirMensagemEvento();
        ExibirMenuBotaoDireito();
        InstanciarClientesAleatoriamente();
        DetectarMouseClick();

    }

    public void MostrarMenuBotaoDireito(Transform target)
    {
        // Anchors the menu to target; ExibirMenuBotaoDireito then follows it on screen, and the
        // timer restarts from zero, giving the menu 8 s.
        posMenuBotaoDireito = target;
        Vector3 screenPosition = Camera.main.WorldToScreenPoint(posMenuBotaoDireito.position);
        canvasMenuBotaoDireito.position = screenPosition;
        timerUpdatingMenuBotaoDireito = 0;
        canvasMenuBotaoDireito.gameObject.SetActive(true);
    }

    public void desativarMenuBotaoDireito()
    {
        // Hides the canvas only. posMenuBotaoDireito stays set, so ExibirMenuBotaoDireito keeps
        // moving the hidden canvas until its 8-second timer clears the target.
        canvasMenuBotaoDireito.gameObject.SetActive(false);
    }
    void ExibirMenuBotaoDireito()
    {
        if (posMenuBotaoDireito == null) { return; }
        Vector3 screenPosition = Camera.main.WorldToScreenPoint(posMenuBotaoDireito.position);
        canvasMenuBotaoDireito.position = screenPosition;
        timerUpdatingMenuBotaoDireito += Time.deltaTime;
        if(timerUpdatingMenuBotaoDireito >= 8) {
            canvasMenuBotaoDireito.gameObject.SetActive(false);
            posMenuBotaoDireito = null;
        }
    }

    void InstanciarClientesAleatoriamente()
    {
        timerInstantCliente += Time.deltaTime;
        // The timer is reset to 0 rather than reduced, so the overshoot is dropped: with an
        // interval of 5 and a frame reaching 5.02, the next spawn comes 5 s after that frame.
        // Random.Range with ints excludes the upper bound, so any route and item index can be
        // picked.
        if(timerInstantCliente >= intervaloInstancCliente)
        {
            Instanciarcliente(cliente1, RotasCliente[Random.Range(0, RotasCliente.Count)], listaItem[Random.Range(0, listaItem.Count)]);
            timerInstantCliente = 0;
        }
    }
    void Instanciarcliente(GameObject clienteModel, Transform rota, Item item)
    {

        // This check sits here rather than before the timer, so the spawn timer still resets while
        // spawning is off.
        if(instanciarClientes == false) { return; }
        GameObject npc = Instantiate(clienteModel, null);
        npc.GetComponent<NPCController>().TransfRota = rota;
        // The NPC starts at the first child of its route transform.
        npc.transform.position = npc.GetComponent<NPCController>().TransfRota.GetChild(0).position;
        addItemInventario(null, npc.GetComponent<NPCController>(), item);
    }

    public static void addItemInventario(Player player, NPCController nPCController, Item item)
    {
        // With player null, the template's fields are copied into a new Item component on the
        // NPC's hand slot, so each NPC holds its own Item rather than the shared entry from
        // listaItem.
        if (player == null)
        {
            Item itemAdd = nPCController.slotItemMao.gameObject.AddComponent<Item>();
            itemAdd.itemName = item.itemName;
            itemAdd.prefab3dNormal = item.prefab3dNormal;
            itemAdd.prefab3dBroken = item.prefab3dBroken;

            itemAdd.porcentagemReparo = item.porcentagemReparo;

            itemAdd.precoCompra = item.precoCompra;
            itemAdd.precoVenda = item.precoVenda;
            itemAdd.precoReparo = item.precoReparo;

            itemAdd.isBroken = item.isBroken;
            itemAdd.descricao = item.descricao;

            itemAdd.recursosNecessarios = item.recursosNecessarios;
            nPCController.inventario.Add(itemAdd);
        }
    }








    public void MostrarCaraBravo(Transform target)
    {
        // Follows the same pattern as the right-click menu, but the face hides after 2 s.
        posBarraCaraBravo = target;
        timerUpdatingCaraBravo = 0;
        canvasCaraBravo.gameObject.SetActive(true);
    }

    void ConfigCaraBravo()
    {
        if (posBarraCaraBravo == null) { return; }
        Vector3 screenPosition = Camera.main.WorldToScreenPoint(posBarraCaraBravo.position);
        canvasCaraBravo.position = screenPosition;
        timerUpdatingCaraBravo += Time.deltaTime;
        if(timerUpdatingCaraBravo >= 2) {
            canvasCaraBravo.gameObject.SetActive(false);
            posBarraCaraBravo = null;
        }
    }

    public void AddOuSub_DinheiroCarteiraPlayer(int valor)
    {
        // A negative valor subtracts. The floating text is valor followed by +, so 50 shows as 50+
        // and -20 as -20+.
        CarteiraPlayer += valor;
        textCarteiraPlayer.text = "Grana: " + CarteiraPlayer.ToString();

        GameObject mensagem = Instantiate(textMensagemEvento, CanvasUI);
        // The template is hidden 0.1 s after each event, so the copy is shown here.
        mensagem.SetActive(true);
        mensagem.GetComponent<Text>().text = valor.ToString() + "+";
        mensagem.GetComponent<Text>().color = new Color(0.9411765f, 0.9411765f, 0.4705882f, 1);
    }

    //==============================================================







    public void EnviarMensagemEvento(string mensagemEvento, Color corTexto)
    {
        // Null or empty text is ignored. The template is activated before it is copied, so the
        // copy under CanvasUI starts active; ExibirMensagemEvento hides the template again 0.1 s
        // later.
        if (string.IsNullOrEmpty(mensagemEvento)) { return; }
        stringMensagemEvento = mensagemEvento;
        textMensagemEvento.SetActive(true);
        timerUpdatingMensagemEvento = 0;

        GameObject mensagem = Instantiate(textMensagemEvento, CanvasUI);
        mensagem.GetComponent<Text>().text = mensagemEvento;
        mensagem.GetComponent<Text>().color = corTexto;
    }

    void ExibirMensagemEvento()
    {
        
        // The timer stops growing once it passes 10, so it stays small while idle. After 0.1 s the
        // template is hidden and the stored text cleared.
        if (timerUpdatingMensagemEvento <= 10)
        {
            timerUpdatingMensagemEvento += Time.deltaTime;
        }
        if(timerUpdatingMensagemEvento >= 0.1f)
        {
            textMensagemEvento.SetActive(false);
            stringMensagemEvento = "";
        }


        textMensagemRegra.GetComponent<Text>().text = stringMensagemRegra;
    }

    public void EnviarMensagemRegra(string mensagemRegra) {
        // Null or empty messages are ignored; otherwise the text is shown and its 0.1 s window
        // restarts.
        if (string.IsNullOrEmpty(mensagemRegra)) { return; }
        stringMensagemRegra = mensagemRegra;
        textMensagemRegra.SetActive(true);
        timerUpdatingMensagemRegra = 0;
    }
    public void EnviarMensagemRegraEstrutura(string mensagemRegraEstrutura)
    {
        // Follows the same rules as EnviarMensagemRegra, for the structure rule text.
        if (string.IsNullOrEmpty(mensagemRegraEstrutura)) { return; }
        stringMensagemRegraEstrutura = mensagemRegraEstrutura;
        textMensagemRegraEstrutura.SetActive(true);
        timerUpdatingMensagemRegraEstrutura = 0;
    }
    void ExibirMensagemRegra()
    {
        if (timerUpdatingMensagemRegra <= 10)
        {
            timerUpdatingMensagemRegra += Time.deltaTime;
        }
        // Sent once at 60 fps, the timer passes 0.1 at about the sixth frame and the text is
        // cleared. A caller sending every frame keeps resetting the timer to 0, so the text stays.
        if (timerUpdatingMensagemRegra >= 0.1f)
        {
            textMensagemRegra.SetActive(false);
            stringMensagemRegra = "";
        }


        // Written every frame, so the label always mirrors the stored string, which is empty once
        // hidden.
        textMensagemRegra.GetComponent<Text>().text = stringMensagemRegra;
    }
    void ExibirMensagemRegraEstrutura()
    {
        if (timerUpdatingMensagemRegraEstrutura <= 10)
        {
            timerUpdatingMensagemRegraEstrutura += Time.deltaTime;
        }
        if (timerUpdatingMensagemRegraEstrutura >= 0.1f)
        {
            textMensagemRegraEstrutura.SetActive(false);
            stringMensagemRegraEstrutura = "";
        }


        textMensagemRegraEstrutura.GetComponent<Text>().text = stringMensagemRegraEstrutura;
    }


    //==============================================================

    static void DetectarMouseClick()
    {
        if (Input.GetMouseButtonDown(1))
        {
            Vector3 mousePosition = Input.mousePosition;
            mousePosition.z = Camera.main.nearClipPlane;

            Ray ray = Camera.main.ScreenPointToRay(mousePosition);
            RaycastHit hit;

            // ~(1 << 3) sets every bit but bit 3, so the ray passes through objects on layer 3 and
            // can hit anything else.
            int layerMask = ~(1 << 3);

            if (Physics.Raycast(ray, out hit, Mathf.Infinity, layerMask))
            {
                GameObject objectDetected = hit.collider.gameObject;
                
                // Only a cargo spot opens the menu, anchored to its slotObjeto; other hits are
                // ignored.
                if (objectDetected.GetComponent<DescarregarCarga>())
                {
                    DescarregarCarga detectado = objectDetected.GetComponent<DescarregarCarga>();
                    gameController.MostrarMenuBotaoDireito(detectado.slotObjeto);
                }
            }
        }
    }


}
