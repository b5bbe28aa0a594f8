using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The player's inventory and the panel of the structure it faces; sits on the Player's object.
/// Slots select child indices of transfInventario, which btnInventario hands back here.
/// </summary>
public class Inventario : MonoBehaviour
{
    public static Inventario inventario;
    private void Awake()
    {
        inventario = this;
    }

    [Header("Inventario Player")]
    public bool abrirInventarioPlayer;
    public GameObject UIInventario;
    public Transform transfInventario;
    public Transform contentPlayer;
    public int? slotSelecionado;

    [Header("Inventario Estrutura")]
    public bool abrirInventarioEstrutura;
    public GameObject UIInventarioEstrutura;
    public Estrutura estrutura;
    public Transform contentEstrutura;
    public int? slotSelecionadoEstrutura;

    [Header("UI Recursos necessarios")]
    public GameObject CanvasRecursosNecessarios;
    [SerializeField] private Text textRecursosNecessarios;

    [Header("UI Barra progresso reparo")]
    [SerializeField] private RectTransform canvasBarraProgressoReparo;
    [SerializeField] private Image imageBarraProgressoReparo;
    private Transform posBarraProgressoReparo;
    private float timerUpdatingBarraProgressoReparo;

    void Update()
    {
        AbrirInventario();
        ConfigBarraProgressoReparo();
    }

    void AbrirInventario()
    {
        // The same 1-unit ray that Player uses to find the structure it faces.
        Estrutura estruturaEmFrente = null;
        RaycastHit hit;
        if (Physics.Raycast(Player.player.ponto1RayCast.position, Player.player.ponto1RayCast.forward, out hit, 1f) && hit.collider.CompareTag("Descarregar_Carga"))
        {
            estruturaEmFrente = hit.collider.GetComponent<Estrutura>();
        }

        if (!Input.GetKeyDown(KeyCode.I))
        {
            if (estruturaEmFrente != null && !abrirInventarioPlayer && !abrirInventarioEstrutura)
            {
                GameController.gameController.EnviarMensagemRegraEstrutura("Abrir inventario aperte I");
            }
            return;
        }

        abrirInventarioPlayer = true;
        UIInventario.SetActive(true);
        CriarSlots(transfInventario, contentPlayer, false);

        if (estruturaEmFrente == null) { return; }
        estrutura = estruturaEmFrente;
        abrirInventarioEstrutura = true;
        UIInventarioEstrutura.SetActive(true);
        CriarSlots(estrutura.transfInventario, contentEstrutura, true);

        bool mesaComItem = estrutura.GetComponent<DescarregarCarga>().item != null;
        CanvasRecursosNecessarios.SetActive(mesaComItem);
        if (mesaComItem)
        {
            UIMostraRecursosNecessarios();
        }
    }

    /// <summary>
    /// One slot per Recurso under recursos; the close buttons only hide the panels, so the slots
    /// of the last opening are removed first.
    /// </summary>
    void CriarSlots(Transform recursos, Transform content, bool btnUIEstrutura)
    {
        for (int i = 0; i < content.childCount; i++)
        {
            Destroy(content.GetChild(i).gameObject);
        }
        for (int i = 0; i < recursos.childCount; i++)
        {
            Recurso recurso = recursos.GetChild(i).GetComponent<Recurso>();
            GameObject goSlot = Instantiate(GameController.gameController.slotInventarioUIPrefab, content);
            goSlot.GetComponent<SlotInventarioUI>().recurso = recurso;
            goSlot.GetComponent<SlotInventarioUI>().textQtd.text = recurso.quantidade.ToString();
            goSlot.GetComponent<SlotInventarioUI>().image.sprite = recurso.sprite;
            goSlot.GetComponent<SlotInventarioUI>().inventario = this;
            goSlot.GetComponent<SlotInventarioUI>().btnUIEstrutura = btnUIEstrutura;
            recurso.slotInventarioUI = goSlot.GetComponent<SlotInventarioUI>();
        }
    }

    public void TransferirRecurso_Player_p_Estrutura(Recurso recurso)
    {
        // The stack goes only to a structure whose panel is open.
        if (!abrirInventarioEstrutura) { return; }
        if (!JuntarRecurso(recurso, estrutura.transfInventario))
        {
            recurso.transform.SetParent(estrutura.transfInventario);
            recurso.slotInventarioUI.transform.SetParent(contentEstrutura);
            recurso.slotInventarioUI.btnUIEstrutura = true;
            estrutura.listaRecursos.Add(recurso);
        }
        slotSelecionadoEstrutura = null;
        slotSelecionado = null;
    }

    public void TransferirRecurso_Estrutura_p_Player(Recurso recurso)
    {
        estrutura.listaRecursos.Remove(recurso);
        if (!JuntarRecurso(recurso, transfInventario))
        {
            recurso.transform.SetParent(transfInventario);
            recurso.slotInventarioUI.transform.SetParent(contentPlayer);
            recurso.slotInventarioUI.btnUIEstrutura = false;
        }
        slotSelecionadoEstrutura = null;
        slotSelecionado = null;
    }

    /// <summary>
    /// Adds the amount to a stack of the same type under destino, if there is one, and destroys
    /// the moved stack and its slot.
    /// </summary>
    bool JuntarRecurso(Recurso recurso, Transform destino)
    {
        for (int i = 0; i < destino.childCount; i++)
        {
            Recurso recursoDestino = destino.GetChild(i).GetComponent<Recurso>();
            if (recursoDestino.tipoRecurso != recurso.tipoRecurso) { continue; }

            recursoDestino.quantidade += recurso.quantidade;
            if (recursoDestino.slotInventarioUI != null)
            {
                recursoDestino.slotInventarioUI.textQtd.text = recursoDestino.quantidade.ToString();
            }
            Destroy(recurso.slotInventarioUI.gameObject);
            Destroy(recurso.gameObject);
            return true;
        }
        return false;
    }

    /// <summary>
    /// True when the structure under the table holds, for each resource the table's item needs, a
    /// stack of that type with at least that amount.
    /// </summary>
    public bool VerificaRecursosNecessarios(DescarregarCarga descarregarCarga)
    {
        Estrutura estruturaMesa = descarregarCarga.GetComponent<Estrutura>();
        foreach (RecursosNecessariosUI necessario in descarregarCarga.item.recursosNecessarios)
        {
            if (!estruturaMesa.VerificaSeContemRecursoEstrutura(necessario.tipoRecurso, out int? nDaLista)) { return false; }
            if (estruturaMesa.listaRecursos[nDaLista.Value].quantidade < necessario.quantidade) { return false; }
        }
        return true;
    }

    public void SubtraiRecursosNecessarioEstrutura(DescarregarCarga descarregarCarga)
    {
        Estrutura estruturaMesa = descarregarCarga.GetComponent<Estrutura>();
        foreach (RecursosNecessariosUI necessario in descarregarCarga.item.recursosNecessarios)
        {
            estruturaMesa.VerificaSeContemRecursoEstrutura(necessario.tipoRecurso, out int? nDaLista);
            Recurso recurso = estruturaMesa.listaRecursos[nDaLista.Value];
            recurso.quantidade -= necessario.quantidade;

            if (recurso.slotInventarioUI != null)
            {
                recurso.slotInventarioUI.textQtd.text = recurso.quantidade.ToString();
            }
            if (recurso.quantidade == 0)
            {
                if (recurso.slotInventarioUI != null)
                {
                    Destroy(recurso.slotInventarioUI.gameObject);
                }
                Destroy(recurso.gameObject);
                estruturaMesa.listaRecursos.Remove(recurso);
            }
        }
        // Selections hold child indices, which shift when stacks are removed.
        slotSelecionadoEstrutura = null;
        slotSelecionado = null;
    }

    /// <summary>
    /// Writes one line per resource that the item on the open structure's table needs.
    /// </summary>
    public void UIMostraRecursosNecessarios()
    {
        Item item = estrutura.GetComponent<DescarregarCarga>().item;
        if (item == null) { return; }

        string texto = "";
        foreach (RecursosNecessariosUI necessario in item.recursosNecessarios)
        {
            texto += necessario.tipoRecurso + ": " + necessario.quantidade + "\n";
        }
        textRecursosNecessarios.text = texto;
    }

    public void BarraProgressoReparo(Transform alvo, float valor)
    {
        posBarraProgressoReparo = alvo;
        imageBarraProgressoReparo.fillAmount = valor;
        timerUpdatingBarraProgressoReparo = 0;
        canvasBarraProgressoReparo.position = Camera.main.WorldToScreenPoint(alvo.position);
        canvasBarraProgressoReparo.gameObject.SetActive(true);
    }

    void ConfigBarraProgressoReparo()
    {
        if (posBarraProgressoReparo == null) { return; }
        Vector3 screenPosition = Camera.main.WorldToScreenPoint(posBarraProgressoReparo.position);
        canvasBarraProgressoReparo.position = screenPosition;
        timerUpdatingBarraProgressoReparo += Time.deltaTime;
        // The bar follows its target and hides half a second after the repair stops calling it.
        if (timerUpdatingBarraProgressoReparo >= 0.5f)
        {
            canvasBarraProgressoReparo.gameObject.SetActive(false);
            posBarraProgressoReparo = null;
        }
    }
}
