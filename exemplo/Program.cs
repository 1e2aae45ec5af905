/*
 * Runs a scripted match in the console. It builds the scene and steps through the menu, the lobby,
 * the countdown, the serve, touches by both sides, a point, a pause, and points for the right side
 * until it has 7, then plays again and returns to the menu. After each step it prints a line.
 * Tocar sends the two messages a real hit would send, in order, and then lets time pass. Mostrar
 * reads only texts and active flags, which is what a player would see on screen.
 */
using System;
using System.Linq;
using UnityEngine;

/// <summary>
/// Does the host's part: builds the scene and plays a short match as a person and the physics
/// would, printing what the scripts show after each step.
/// </summary>
public static class Program
{
    /// <summary>
    /// Static so that Tocar and Mostrar can reach the scene Main built.
    /// </summary>
    static Cena cena;

    static void Main()
    {
        cena = Cena.Montar();
        GerenciadorDePartidas partida = cena.Partida;

        // This first second runs Start on every active behaviour. The hidden human is not started
        // yet.
        Cena.Quadros(1);
        Mostrar("menu");

        partida.DesativarJanela(partida.UIMenu);
        partida.AtivarJanela(partida.UILobby);
        // The argument is a step, not a count: from the start it moves the text to "2", and the
        // tests keep the result between 1 and 3.
        partida.SetarNumeroDeJogadores(1);
        Mostrar("lobby, jogadores " + partida.NumeroDeJogadoresTxt.text);

        partida.Jogar();
        Cena.Quadros(0.05f);
        Mostrar("Jogar");

        for (int s = 0; s < 2; s++)
        {
            Cena.Quadros(1);
            Mostrar("contagem");
        }

        Cena.Quadros(0.5f);
        // The ContagemESaque test expects this serve to have x between 1.5 and 3 and y = 4.
        Vector2 saque = cena.Bola.GetComponent<Rigidbody2D>().velocity;
        Mostrar($"saque ({saque.x:f1}, {saque.y:f1})");

        Tocar(cena.Direito, cena.Humano.Mao);
        Mostrar("toque do jogador");
        Tocar(cena.Esquerdo, cena.Bots[0].Mao);
        Mostrar("a bola cruza, toque do bot");
        Tocar(cena.Esquerdo, cena.Chao);
        Mostrar("a bola cai no lado esquerdo");
        // Two seconds is enough for the rally to restart; PontoNoChao expects it about 2.1 s after
        // a point.
        Cena.Quadros(2);
        Mostrar("o rali recomeça");

        Cena.Tecla(KeyCode.P);
        Mostrar("pausa com P");
        Cena.Tecla(KeyCode.P);
        Mostrar("fim da pausa");

        // Each pass scores on the left floor, then waits 2 s for the restart.
        while (cena.Direito.Pontos < 7)
        {
            Tocar(cena.Esquerdo, cena.Chao);
            Cena.Quadros(2);
        }

        Cena.Quadros(0.05f);
        Mostrar("vitória");

        partida.JogarDnv();
        Cena.Quadros(0.05f);
        Mostrar("JogarDnv");

        partida.VoltarAoMenu();
        Cena.Quadros(0.05f);
        Mostrar("VoltarAoMenu");
    }

    static void Tocar(GerenciadorDeTime lado, GameObject objeto)
    {
        // Sobre comes first so the ball knows its side when the hit arrives. The 0.25 s wait lets
        // the next Tocar count, because a second hit 0.1 s later does not.
        cena.Sobre(lado);
        cena.Bater(objeto);
        Cena.Quadros(0.25f);
    }

    static void Mostrar(string passo)
    {
        GerenciadorDePartidas p = cena.Partida;
        GameObject[] janelas = { p.UIMenu, p.UILobby, p.UIJogo, p.PainelPausa, p.PainelOpcoes, p.PainelVitoria };

        // "-" stands in for a hidden counter.
        Console.WriteLine($"{passo}: contador {(p.Contador.gameObject.activeSelf ? p.Contador.text : "-")}, placar {cena.Esquerdo.PontosTxt.text} x {cena.Direito.PontosTxt.text}, "
            + $"{Equipe(cena.Esquerdo)} / {Equipe(cena.Direito)}, janelas: {string.Join(" ", janelas.Where(j => j.activeSelf).Select(j => j.name))}");
    }

    static string Equipe(GerenciadorDeTime time)
    {
        // The point text is shown in quotes only while its object is active.
        string ponto = time.PontoMarcadoTxt.gameObject.activeSelf ? $" \"{time.PontoMarcadoTxt.text}\"" : "";
        return $"{time.name} {time.ConjuntoDosToques.Count(t => t.activeSelf)} toques{ponto}";
    }
}
