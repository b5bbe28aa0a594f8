/*
 * Drives a placed structure. It swaps the model in slotPrefabEstrutura between a placement ghost
 * and the real model, shows a saw's progress canvas while a saw inventory is open, and lets the
 * player start a saw's cutting with E. All three run every frame from Update, and the saw parts
 * read the shared Inventario.inventario state: which structure's inventory is set and whether it
 * is open. VerificaSeContemRecursoEstrutura is the lookup that finds a resource type in
 * listaRecursos.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using static GameController;

public class Estrutura : MonoBehaviour
{
    public string nomeEstrutura;
    public GameController.Estrutura tipoEstrutura;

    public GameObject prefab3D;
    public GameObject prefabFicticio;

    /// <summary>
    /// Resources held by this structure; VerificaSeContemRecursoEstrutura searches them by
    /// tipoRecurso.
    /// </summary>
    public List<Recurso> listaRecursos;
    public Transform transfInventario;

    public Transform slotPrefabEstrutura;

    public bool movendoEstrutura;

    private BoxCollider boxCollider;

    [Header("UI estrutura processos info")]
    [SerializeField] private RectTransform canvasBarraProgressoEstruturaIA;
    private Transform posBarraProgressoEstrutura;
    private float valueBarraProgressoEstrutura;
    private float timerUpdatingBarraProgressoestrutura;

    void Start()
    {
        boxCollider = GetComponent<BoxCollider>();
    }

    void Update()
    {
        VisualizarInfosSerradeira();
        MovendoEstrutura();
        SerradeiraCortarGalhos();
    }

    void MovendoEstrutura()
    {
        // A Construcao component on the slot's child marks it as the ghost, so a child is replaced
        // only when it is the wrong kind for the current mode. While moving, the structure's own
        // BoxCollider is off.
        if (movendoEstrutura)
        {
            if (slotPrefabEstrutura.childCount == 0)
            {
                Instantiate(prefabFicticio, slotPrefabEstrutura);
                boxCollider.enabled = false;
            }
            else
            {
                if (!slotPrefabEstrutura.GetChild(0).gameObject.GetComponent<Construcao>())
                {
                    Destroy(slotPrefabEstrutura.GetChild(0).gameObject);
                    Instantiate(prefabFicticio, slotPrefabEstrutura);
                    boxCollider.enabled = false;
                }
            }
        }
        else
        {
            if (slotPrefabEstrutura.childCount == 0)
            {
                Instantiate(prefab3D, slotPrefabEstrutura);
                boxCollider.enabled = true;
            }
            else
            {
                if (slotPrefabEstrutura.GetChild(0).gameObject.GetComponent<Construcao>())
                {
                    Destroy(slotPrefabEstrutura.GetChild(0).gameObject);
                    Instantiate(prefab3D, slotPrefabEstrutura);
                    GetComponent<BoxCollider>().enabled = true;
                }
            }
        }
    }









    void VisualizarInfosSerradeira()
    {
        if (tipoEstrutura == GameController.Estrutura.Serradeira)
        {
            // The canvas is shown when an open structure inventory belongs to any Serradeira and
            // hidden when none is open. It is left as it is when an open inventory belongs to
            // another type.
            if (Inventario.inventario.abrirInventarioEstrutura == true)
            {
                if (Inventario.inventario.estrutura.tipoEstrutura == GameController.Estrutura.Serradeira)
                {
                    canvasBarraProgressoEstruturaIA.gameObject.SetActive(true);
                }
            }
            else
            {
                canvasBarraProgressoEstruturaIA.gameObject.SetActive(false);
            }
        }
    }
    void SerradeiraCortarGalhos()
    {
        if(tipoEstrutura == GameController.Estrutura.Serradeira)
        {
            // Nothing happens until an inventory structure has been set.
            if (Inventario.inventario.estrutura == null){return;}
            // Cutting needs a branch in this saw's list, this saw's inventory open, and the saw's
            // previous animation finished; while it is moved the ghost in the slot has no
            // Serradeira, so nothing is cut.
            if (VerificaSeContemRecursoEstrutura(GameController.Recurso.Galho, out int? nDaLista) &&
                Inventario.inventario.estrutura == this && Inventario.inventario.abrirInventarioEstrutura
                && slotPrefabEstrutura.GetChild(0).GetComponent<Serradeira>() != null
                && slotPrefabEstrutura.GetChild(0).GetComponent<Serradeira>().boolAnimacaoTerminou)
            {
                
                // The rule message hides 0.1 s after its last send, so it is sent every frame the
                // conditions hold.
                GameController.gameController.EnviarMensagemRegra("Aperte E para cortar material");
                if (Input.GetKeyDown(KeyCode.E))
                {
                    slotPrefabEstrutura.GetChild(0).GetComponent<Serradeira>().ativarSerras = true;
                }
                
            }
        }
    }
    public bool VerificaSeContemRecursoEstrutura(GameController.Recurso Recurso, out int? nDaLista)
    {
        // A linear search that returns the first match: with types [Madeira, Galho, Galho], Galho
        // gives nDaLista 1. A null or empty list, or no match, gives false and null.
        if (listaRecursos != null)
        {
            if (listaRecursos.Count > 0)
            {
                for (int i = 0; i < listaRecursos.Count; i++)
                {
                    if (Recurso == listaRecursos[i].tipoRecurso)
                    {
                        nDaLista = i;
                        return true;
                    }
                }
            }
            nDaLista = null;
            return false;
        }
        else
        {
            nDaLista = null;
            return false;
        }
    }

}
