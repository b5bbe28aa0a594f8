/*
 * Plays a sawmill's cutting animation and, when a cut ends, takes one Galho from its Estrutura's
 * resource list and adds one Madeira. A root component (boolSerradeiraRoot) reaches the animated
 * model through child 0; a second Serradeira sits on that model, whose children 4 and 5 are the
 * blades. Setting ativarSerras enables the main animator once. TerminouDeCortar on the model's
 * component stops that animator, calls the parent's ConverteGalhoEmMadeira and sets the parent's
 * boolAnimacaoTerminou.
 */
using System.Collections.Generic;
using UnityEngine;

public class Serradeira : MonoBehaviour
{
    public Estrutura estrutura;
    public bool ativarSerras;
    /// <summary>
    /// Selects the child layout in Start: true for the parent object, false for the model itself.
    /// </summary>
    public bool boolSerradeiraRoot;

    private Animator animatorPrincipal;
    private Animator animatorLaminaDir;
    private Animator animatorLaminaEsq;

    /// <summary>
    /// False from the start of a cut until the model's TerminouDeCortar sets it on the parent.
    /// </summary>
    public bool boolAnimacaoTerminou;
   
    void Start()
    {
        if (boolSerradeiraRoot == true)
        {
            animatorPrincipal = transform.GetChild(0).GetComponent<Animator>();

            animatorLaminaDir = transform.GetChild(0).GetChild(4).GetComponent<Animator>();

            animatorLaminaEsq = transform.GetChild(0).GetChild(5).GetComponent<Animator>();
        }
        else
        {
            animatorPrincipal = GetComponent<Animator>();

            animatorLaminaDir = transform.GetChild(4).GetComponent<Animator>();

            animatorLaminaEsq = transform.GetChild(5).GetComponent<Animator>();
        }

        
    }

    void Update()
    {
        if (ativarSerras)
        {
            // One-shot trigger: reset at once, so the animator is enabled only on the frame the
            // flag was set.
            ativarSerras = false;
            animatorPrincipal.enabled = true;
            boolAnimacaoTerminou = false;
        }
    }

    public void AtivarLaminaDir()
    {
        animatorLaminaDir.enabled = true;
    }

    public void DesativarLaminaDir()
    {
        animatorLaminaDir.enabled = false;        
    }

    public void AtivarLaminaEsq()
    {
        animatorLaminaEsq.enabled = true;
    }

    public void DesativarLaminaEsq()
    {
        animatorLaminaEsq.enabled = false;        
    }

    public void TerminouDeCortar()
    {
        animatorPrincipal.enabled = false;
        // The parent must hold a Serradeira whose estrutura is set; the private method can be
        // called on that other instance because it is the same class.
        transform.parent.GetComponent<Serradeira>().ConverteGalhoEmMadeira();
        transform.parent.GetComponent<Serradeira>().boolAnimacaoTerminou = true;
    }

    private void ConverteGalhoEmMadeira()
    {
        // Only the first Galho entry is used. Removing it from listaRecursos inside the foreach is
        // followed by break, so the enumerator is not advanced after the change. With no Galho,
        // nothing is taken and the Madeira step still runs.
        foreach (Recurso recurso in estrutura.listaRecursos)
        {
            if (recurso.tipoRecurso == GameController.Recurso.Galho)
            {
                recurso.quantidade -= 1;

                if (recurso.slotInventarioUI != null)
                {
                    recurso.slotInventarioUI.textQtd.text = recurso.quantidade.ToString();
                }

                // At zero the entry is removed entirely: its UI slot, its object and its list
                // entry.
                if (recurso.quantidade == 0)
                { 
                    if (recurso.slotInventarioUI != null)
                    {
                        Destroy(recurso.slotInventarioUI.gameObject);
                    }

                    Destroy(recurso.gameObject);                    
                    estrutura.listaRecursos.Remove(recurso);
                }

                // Selection indices are cleared because removing entries can shift them.
                Inventario.inventario.slotSelecionadoEstrutura = null;
                Inventario.inventario.slotSelecionado = null;
                break;
            }        
        }

        int? indiceMadeira;
        // indiceMadeira has a value whenever the call returns true.
        if (estrutura.VerificaSeContemRecursoEstrutura(GameController.Recurso.Madeira, out indiceMadeira))
        {
            // Example: a Madeira count of 3 becomes 4.
            estrutura.listaRecursos[indiceMadeira.Value].quantidade += 1;
            // The label is rewritten only while this sawmill's inventory is open.
            if (Inventario.inventario.abrirInventarioEstrutura && Inventario.inventario.estrutura == estrutura)
            {
                estrutura.listaRecursos[indiceMadeira.Value].slotInventarioUI.textQtd.text = estrutura.listaRecursos[indiceMadeira.Value].quantidade.ToString();
            }
                
        }
        else
        {
            // Otherwise a new Madeira object is created under estrutura.transfInventario with
            // quantity 1 and appended to the list.
            GameObject goMadeira = Instantiate(GameController.gameController.GOMadeira, estrutura.transfInventario);
            Recurso recurso = goMadeira.GetComponent<Recurso>();
            recurso.quantidade = 1;
            recurso.tipoRecurso = GameController.Recurso.Madeira;
            estrutura.listaRecursos.Add(recurso);

            // With this sawmill's panel closed no UI slot is made, and slotInventarioUI stays null.
            if (Inventario.inventario.abrirInventarioEstrutura && Inventario.inventario.estrutura == estrutura)
            {                
                GameObject goSlot = Instantiate(GameController.gameController.slotInventarioUIPrefab, Inventario.inventario.contentEstrutura);
                goSlot.GetComponent<SlotInventarioUI>().recurso = recurso;
                goSlot.GetComponent<SlotInventarioUI>().textQtd.text = recurso.quantidade.ToString();                
                goSlot.GetComponent<SlotInventarioUI>().image.sprite = recurso.sprite;
                goSlot.GetComponent<SlotInventarioUI>().inventario = Inventario.inventario;
                goSlot.GetComponent<SlotInventarioUI>().btnUIEstrutura = true;
                recurso.slotInventarioUI = goSlot.GetComponent<SlotInventarioUI>();
            }
        }
        // Cleared again after the Madeira step, which also covers the case with no Galho.
        Inventario.inventario.slotSelecionadoEstrutura = null;
        Inventario.inventario.slotSelecionado = null;
    }

    /// <summary>
    /// Uses the base layer's current state, where the integer part of normalizedTime counts
    /// completed loops, so 1 or more means the clip has played through at least once. Logs the
    /// value on every call.
    /// </summary>
    public bool VerificaSeAnimacaoTerminou()
    {
        // Obtém o estado do Animator no layer 0 (base layer)
        AnimatorStateInfo stateInfo = animatorPrincipal.GetCurrentAnimatorStateInfo(0);

        print("stateInfo.normalizedTime " +  stateInfo.normalizedTime);
        // Se a animação atingiu o final
        if (stateInfo.normalizedTime >= 1)
        {
            return true;
        }

        return false;
    }
}
