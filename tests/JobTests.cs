using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The engine stand-in is one static scene, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// One test a job, through the start's scene and frame loop, then the rules and
/// branches that the jobs rest on.
/// </summary>
public class JobTests
{
    /// <summary>
    /// A field initializer, so it runs once per test instance and every test gets a Host of its
    /// own.
    /// </summary>
    readonly Host host = new Host();

    /// <summary>
    /// After these three steps the order is in the player's hand (mao: Radio quebrado).
    /// </summary>
    static readonly string[] Atender = { "wait 240", "axis 0 1 20", "key E" };
    /// <summary>
    /// Run after Atender, these reach the bench at (6, 0, 0) and its Colocar item prompt.
    /// </summary>
    static readonly string[] IrABancada = { "axis 0 -1 20", "axis -1 0 90" };
    /// <summary>
    /// Moves slot 0, the starting Madeira stack of 3, onto the bench's structure and closes its
    /// panel; the repair needs 2 of them.
    /// </summary>
    static readonly string[] AbastecerBancada = { "key I", "click slot 0", "click TransfereRecurso_p_Estrutura", "click FecharInventarioEstrutura" };
    /// <summary>
    /// IrABancada reversed, with the signs flipped: from the bench back to the customer.
    /// </summary>
    static readonly string[] IrAoCliente = { "axis 1 0 90", "axis 0 1 20" };
    /// <summary>
    /// From the start, reaches the saw and opens its panel, which holds Galho 2.
    /// </summary>
    static readonly string[] AbrirSerradeira = { "axis 1 0 90", "key I" };

    string Run(params string[][] sessions) => Run(sessions.SelectMany(s => s).ToArray());
    string Run(params string[] commands)
    {
        string tela = "";
        foreach (string command in commands)
        {
            // Each command's screen replaces the one before, so callers only see the text after
            // the final command.
            tela = host.Run(command);
        }
        return tela;
    }

    [Fact]
    public void CustomersArriveAtTheCounterOneEveryInterval()
    {
        Assert.Contains("cliente (0.00, 0.00, -3.00) Radio quebrado esperando", Run("wait 240"));
        // Split on "| cliente" gives one more part than there are customers: two customers give
        // three parts, so Skip(1) or Length - 1 counts them.
        Assert.Single(host.Run("wait 2100").Split("| cliente").Skip(1));
        Assert.Equal(2, host.Run("wait 70").Split("| cliente").Length - 1);
    }

    [Fact]
    public void AxesWalkTheTurnedPlayerShiftDoublesAndAnOpenPanelStopsIt()
    {
        Assert.Contains("jogador (0.00, 0.00, -1.00)", Run("axis 0 1 20"));
        Assert.True(host.player.GetComponent<Animator>().GetBool("isWalking"));
        Assert.True(host.player.transform.forward.z < -0.9f);
        // Assert.Equal goes through Vector3.Equals, so the camera's offset of (0, 10, -20) only
        // has to match within the squared tolerance of 1e-10.
        Assert.Equal(host.player.transform.position + new Vector3(0, 10, -20), host.Find("Main Camera").transform.position);
        // run with the same input and count goes 2 further, from -1 to -3, twice the 1 that axis
        // moved.
        Assert.Contains("jogador (0.00, 0.00, -3.00)", Run("run 0 1 20"));
        Assert.Contains("jogador (0.00, 0.00, -3.00)", Run("key I", "axis 0 1 20"));
    }

    [Fact]
    public void ETakesTheOrderIntoThePlayersHand()
    {
        Assert.Contains("Atender cliente aperte E", Run("wait 240", "axis 0 1 20"));
        string tela = Run("key E");
        Assert.Contains("mao: Radio quebrado", tela);
        Assert.Contains("cliente (0.00, 0.00, -3.00) vazia em atendimento", tela);
        Run("wait 1");
        Assert.True(host.player.GetComponent<Animator>().GetBool("carrying objects"));
    }

    [Fact]
    public void TheBenchTakesTheItemShowsItsNeedsAndGivesItBack()
    {
        Assert.Contains("Colocar item aperte E", Run(Atender, IrABancada));
        string tela = Run("key E", "key I");
        Assert.Contains("mao: vazia | Bancada (6.00, 0.00, 0.00): Radio quebrado", tela);
        Assert.Contains("Recursos necessarios:\n    Madeira: 2", tela);
        Assert.Contains("mao: Radio quebrado | Bancada (6.00, 0.00, 0.00): vazia", Run("click FecharInventarioEstrutura", "key E", "wait 1"));
    }

    [Fact]
    public void HoldingRWithTheResourcesRepairsTheItemAndUsesThem()
    {
        Assert.Contains("Consertar pressione R", Run(Atender, IrABancada, new[] { "key E" }, AbastecerBancada));
        // R held for 100 fills the bar to 50%; the 110 that follow, 210 in all, finish the repair.
        string tela = Run("key R 100");
        Assert.Contains("[barra reparo] 50%", tela);
        Assert.Contains("marreta", tela);
        tela = Run("key R 110");
        Assert.Contains("Item reparado!", tela);
        Assert.Contains("Bancada (6.00, 0.00, 0.00): Radio |", tela);
        // The bench got 3 Madeira and the repair used 2, so one stack of 1 is left.
        Assert.Equal(1, host.bancada.GetComponent<Estrutura>().listaRecursos.Single().quantidade);
    }

    [Fact]
    public void TheRepairedItemIsPaidAndTheCustomerLeaves()
    {
        string tela = Run(Atender, IrABancada, new[] { "key E" }, AbastecerBancada, new[] { "key R 210", "key E" }, IrAoCliente, new[] { "key E" });
        Assert.Contains("Grana: 30\n30+", tela);
        Assert.Contains("Radio pago, saindo", tela);
        Assert.DoesNotContain("cliente", Run("wait 400"));
    }

    [Fact]
    public void PanelsShowTheStacksAndTheButtonsMoveThemBothWays()
    {
        string tela = Run("key I");
        Assert.Contains("  Inventario\n    [Madeira] 3\n    [Metal] 1", tela);
        Assert.DoesNotContain("Estrutura", tela);
        Assert.Contains("Abrir inventario aperte I", Run("click FecharInventarioPlayer", "axis -1 0 90"));
        tela = Run("key I", "click slot 1", "click TransfereRecurso_p_Estrutura");
        Assert.Contains("  Inventario\n    [Madeira] 3\n  Estrutura\n    [Metal] 1", tela);
        tela = Run("click slotE 0", "click TransfereRecurso_p_Player");
        Assert.Contains("  Inventario\n    [Madeira] 3\n    [Metal] 1\n  Estrutura\n", tela);
        Assert.DoesNotContain("Inventario", Run("click FecharInventarioEstrutura"));
    }

    [Fact]
    public void TheSawCutsOneBranchIntoOneWood()
    {
        string tela = Run(AbrirSerradeira);
        Assert.Contains("[barra serradeira]", tela);
        Assert.Contains("Aperte E para cortar material", tela);
        Assert.Contains("Estrutura\n    [Galho] 2", Run("key E", "wait 60"));
        Assert.True(host.serradeira.GetComponentInModel<Serradeira>().estrutura != null);
        Assert.Contains("Estrutura\n    [Galho] 1\n    [Madeira] 1", Run("wait 60"));
    }

    [Fact]
    public void AStructureIsCarriedAsAGhostAndPlacedOnAMarker()
    {
        string tela = Run("axis 1 0 90", "key M", "axis -1 0 30", "axis 0 -1 40");
        Assert.Contains("mao: Serradeira (fantasma azul)", tela);
        Assert.False(host.serradeira.GetComponent<BoxCollider>().enabled);
        Assert.Contains("mao: vazia | Bancada (6.00, 0.00, 0.00): vazia | Serradeira (-3.00, 0.00, 4.00)", Run("key M", "wait 1"));
        Assert.NotNull(host.serradeira.GetComponentInModel<Serradeira>());
        Assert.True(host.serradeira.GetComponent<BoxCollider>().enabled);
    }

    [Fact]
    public void RightClickOnABenchShowsTheMenuUntilEightSecondsOrTheMouseLeaves()
    {
        // mouse aims at the bench and rclick opens the menu; it still shows 470 later and is gone
        // 10 later, 480 in all.
        Assert.Contains("[menu botao direito]", Run("mouse Bancada", "rclick", "wait 470"));
        Assert.DoesNotContain("[menu botao direito]", Run("wait 10"));
        Assert.Contains("[menu botao direito]", Run("rclick"));
        Assert.DoesNotContain("[menu botao direito]", Run("mouse none"));
    }

    [Fact]
    public void EscapeQuits()
    {
        Run("key Escape");
        Assert.False(Application.isPlaying);
    }

    [Fact]
    public void NoRepairIsOfferedWithoutTheResources()
    {
        // The bench's structure was never stocked, so R held for 210 offers no repair and the item
        // stays broken.
        string tela = Run(Atender, IrABancada, new[] { "key E", "key R 210" });
        Assert.DoesNotContain("Consertar", tela);
        Assert.Contains("Bancada (6.00, 0.00, 0.00): Radio quebrado", tela);
    }

    [Fact]
    public void ABrokenItemHandedBackGetsTheAngryFaceAndNoPay()
    {
        string tela = Run(Atender, new[] { "axis 0 -1 1", "key E" });
        Assert.Contains("[cara brava]", tela);
        Assert.Contains("Grana: 0", tela);
        Assert.Contains("cliente (0.00, 0.00, -3.00) Radio quebrado esperando", tela);
    }

    [Fact]
    public void ATransferMergesIntoAStackOfTheSameType()
    {
        // One cut leaves Galho 1 and Madeira 1 at the saw; moving the Madeira (slotE 1) to the
        // player merges it into the existing 3, making 4 and no second stack.
        Run(AbrirSerradeira, new[] { "key E", "wait 125" });
        string tela = Run("click slotE 1", "click TransfereRecurso_p_Player");
        Assert.Contains("  Inventario\n    [Madeira] 4\n    [Metal] 1\n  Estrutura\n    [Galho] 1\n", tela);
    }

    [Fact]
    public void TheLastBranchCutRemovesTheGalhoStack()
    {
        // Two cuts use both branches: the Galho stack goes from 2 to 0 and is removed, not kept at
        // 0, leaving Madeira 2 alone.
        string tela = Run(AbrirSerradeira, new[] { "key E", "wait 125", "key E", "wait 125" });
        Assert.Contains("Estrutura\n    [Madeira] 2\n", tela);
        Assert.Single(host.serradeira.GetComponent<Estrutura>().listaRecursos);
    }

    [Fact]
    public void OnlyTheOpenSawWithItsModelInPlaceCuts()
    {
        Run(AbrirSerradeira, new[] { "click FecharInventarioEstrutura", "key E", "wait 125" });
        Assert.Equal(2, host.serradeira.GetComponent<Estrutura>().listaRecursos[0].quantidade);

        // Engine.Call writes script exceptions to Console.Error and carries on, so the test
        // captures that stream to fail on any; finally restores it for later tests.
        TextWriter stderr = System.Console.Error;
        var erros = new StringWriter();
        System.Console.SetError(erros);
        try { Run("key I", "key M", "wait 2"); }
        finally { System.Console.SetError(stderr); }
        Assert.Equal("", erros.ToString());
    }

    [Fact]
    public void ASawsWoodShowsOnlyInItsOwnPanel()
    {
        // Two clones of the saw at x = -10 and 10, each with its own model; the comMadeira one is
        // set cutting first.
        GameObject comMadeira = Object.Instantiate(host.serradeira), semMadeira = Object.Instantiate(host.serradeira);
        comMadeira.transform.position = new Vector3(-10, 0, 8);
        semMadeira.transform.position = new Vector3(10, 0, 8);
        // Each cut is started as E at that saw starts it.
        comMadeira.GetComponentInModel<Serradeira>().ativarSerras = true;
        Run(new[] { "wait 125" }, AbrirSerradeira);
        comMadeira.GetComponentInModel<Serradeira>().ativarSerras = true;
        semMadeira.GetComponentInModel<Serradeira>().ativarSerras = true;
        // The open panel shows Galho 2 and then the player line, so neither clone's cut reaches
        // it.
        Assert.Contains("Estrutura\n    [Galho] 2\njogador", Run("wait 125"));
        Assert.True(comMadeira.GetComponentInModel<Serradeira>().boolAnimacaoTerminou);
    }

    [Fact]
    public void ACarriedStructureIsNotPutOnATable()
    {
        Assert.DoesNotContain("Colocar item", Run("axis 1 0 90", "key M", "axis -1 0 190"));
        Run("key E");
        Assert.Null(host.bancada.GetComponent<DescarregarCarga>().slotObjeto.GetComponent<Item>());
    }

    [Fact]
    public void ARedGhostIsNotPlaced()
    {
        string tela = Run("axis -1 0 90", "key M", "key M", "wait 1");
        Assert.Contains("mao: Bancada (fantasma vermelho)", tela);
    }

    [Fact]
    public void EscapeDoesNothingWhileTheInventoryIsOpen()
    {
        Run("key I", "key Escape");
        Assert.True(Application.isPlaying);
    }
}

/// <summary>
/// GetChild indexes the slot's children list, so it throws when the slot has no child and takes the
/// first when there are several; GetComponent then gives default if that child lacks T.
/// </summary>
static class ModelExtensions
{
    // The script on the structure's real model, under slotPrefabEstrutura.
    public static T GetComponentInModel<T>(this GameObject estrutura) =>
        estrutura.GetComponent<Estrutura>().slotPrefabEstrutura.GetChild(0).GetComponent<T>();
}
