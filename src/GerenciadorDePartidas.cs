/*
 * Runs a match of teams, players and the ball. At Start it finds the players tagged "Jogador", the
 * ball and its child team managers. Each Update checks for a 7-point win and handles Escape or P
 * pausing, then runs a 3-second countdown before serving the ball with a random force. Reiniciar
 * puts the ball, players and touches back after each point, JogarDnv also clears the scores, and
 * Jogar and VoltarAoMenu switch between menu and game. Bola and GerenciadorDeTime read Pausado and
 * Lock, and the teams rewrite Lock every frame until victory. Volume and mute are kept in
 * PlayerPrefs and sent to an AudioMixer.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Audio;

public class GerenciadorDePartidas : MonoBehaviour
{
    Bola bola;

    Rigidbody2D rb;

    GerenciadorDeTime[] times;

    GameObject[] jogadores;

    /// <summary>
    /// Countdown in seconds; while it is 1 or more the ball is held kinematic, and dropping below 1
    /// triggers the serve. Shown with "f0", so 2.6 reads "3".
    /// </summary>
    float contagem;

    /// <summary>
    /// Serve direction passed to Reiniciar, kept so the serve after the countdown goes the same
    /// way.
    /// </summary>
    float forcaInicial;

    /// <summary>
    /// Makes the serve at the end of the countdown happen once.
    /// </summary>
    bool aplicarForca;

    int numeroDeJogadores;

    public bool Vitoria;

    /// <summary>
    /// True while a point is pending or the game is won; it blocks scoring, touch counting and zone
    /// changes in Bola.
    /// </summary>
    public bool Lock;

    public GameObject PainelVitoria;

    public GameObject PainelPausa;

    public GameObject PainelOpcoes;

    public Text Contador;

    public GameObject[] Jogadores;

    public GameObject Jogador;

    public GameObject UIJogo;

    public GameObject UILobby;

    public GameObject UIMenu;

    public Toggle TMute;

    public Slider Master;
    public Slider Musica;
    public Slider FX;

    public AudioMixer MeuMixer;

    public Text NumeroDeJogadoresTxt;

    /// <summary>
    /// True only from Jogar until VoltarAoMenu; it gates pausing, and through PegarPermissao it
    /// gates scoring.
    /// </summary>
    bool podeMarcarPonto = false;

    /// <summary>
    /// Write-only: setting it freezes or thaws every player and, outside the countdown, the ball,
    /// then gives them back their saved velocity.
    /// </summary>
    bool pausa
    {
        set
        {
            if (value) //No ato de pausar o jogo
            {
                foreach (var p in jogadores)
                {
                    p.GetComponent<Rigidbody2D>().isKinematic = true;
                    p.GetComponent<Rigidbody2D>().velocity = Vector2.zero;
                }
                PainelPausa.SetActive(true);

                // During the countdown the ball is already kinematic, so it is frozen and later
                // released only when play is live.
                if(contagem < 1)
                {
                    bola.GetComponent<Rigidbody2D>().isKinematic = true;
                    bola.GetComponent<Rigidbody2D>().velocity = Vector2.zero;
                }

            }
            else //No ato de despausar o jogo
            {
                foreach (var p in jogadores)
                {
                    // Objects without a Jogador are handled as a Bot.
                    if (p.GetComponent<Jogador>())
                    {
                        p.GetComponent<Rigidbody2D>().isKinematic = false;
                        p.GetComponent<Rigidbody2D>().velocity = p.GetComponent<Jogador>().PegarVelocidade();
                    }
                    else
                    {
                        p.GetComponent<Rigidbody2D>().isKinematic = false;
                        p.GetComponent<Rigidbody2D>().velocity = p.GetComponent<Bot>().PegarVelocidade();
                    }
                }
                PainelPausa.SetActive(false);

                PainelOpcoes.SetActive(false);

                if (contagem < 1)
                {
                    bola.GetComponent<Rigidbody2D>().isKinematic = false;
                    bola.GetComponent<Rigidbody2D>().velocity = bola.PegarVelocidade();
                }
            }
        }
    }

    public bool PegarPermissao()
    {
        return podeMarcarPonto;
    }

    /// <summary>
    /// Readable pause state, kept next to the write-only pausa.
    /// </summary>
    public bool Pausado;
    
    void Start()
    {
        jogadores = GameObject.FindGameObjectsWithTag("Jogador");

        bola = FindObjectOfType<Bola>();
        bola.SetarGerenciador(this);
        rb = bola.GetComponent<Rigidbody2D>();

        times = GetComponentsInChildren<GerenciadorDeTime>();

        contagem = 3;

        // With contagem at 3, this only places and holds the ball; the serve waits for the
        // countdown.
        Reiniciar(1f);

        Application.targetFrameRate = 60;

        if (PlayerPrefs.GetInt("Mutado") == 1)
        {
            TMute.isOn = true;
        }
        else
        {
            TMute.isOn = false;
        }

        Master.value = PlayerPrefs.GetFloat("Volume Geral", 1f);
        // Slider value goes through a natural log times 20, so 1 gives 0 and 0.5 gives about
        // -13.9.
        MeuMixer.SetFloat("Master", Mathf.Log(Master.value) * 20);
        Musica.value = PlayerPrefs.GetFloat("Volume Musica", 1f);
        MeuMixer.SetFloat("Musica", Mathf.Log(Musica.value) * 20);
        FX.value = PlayerPrefs.GetFloat("Volume FX", 1f);
        MeuMixer.SetFloat("FX", Mathf.Log(FX.value) * 20);

        numeroDeJogadores = 1;
        NumeroDeJogadoresTxt.text = "1";
    }

    void Update()
    {
        jogadores = GameObject.FindGameObjectsWithTag("Jogador");

        foreach (var time in times)
        {
            // Either team reaching 7 ends the game, but the victory panel waits until the shared
            // point flag clears after the team's 2-second delay.
            if (time.Pontos >= 7)
            {

                Vitoria = true;
                Lock = true;
                if (!time.PegarPontoMarcado())
                {
                    PainelVitoria.SetActive(true);
                }
            }
        }

        if ((Input.GetKeyDown(KeyCode.Escape) && podeMarcarPonto && !Vitoria) ||
            (Input.GetKeyDown(KeyCode.P) && podeMarcarPonto && !Vitoria))
        {
            Pausado = !Pausado;
            pausa = Pausado;
        }

        // While paused, the countdown and the serve are frozen.
        if (Pausado) return;

        if (contagem >= 1)
        {
            Contador.gameObject.SetActive(true);
            contagem -= Time.deltaTime;
            aplicarForca = true;
        }
        else
        {
            if (aplicarForca)
            {
                IniciarPartida(forcaInicial);
                aplicarForca = false;
            }

            Contador.gameObject.SetActive(false);
        }

        Contador.text = contagem.ToString("f0");
    }

    /// <summary>
    /// posX sets the sign of the serve's horizontal force. It returns at once after victory. If a
    /// countdown is running the ball is held, otherwise it is served at once.
    /// </summary>
    public void Reiniciar(float posX)
    {
        if (Vitoria) return;

        Contador.gameObject.SetActive(false);

        forcaInicial = posX;

        rb.velocity = Vector2.zero;

        if (contagem >= 1)
        {
            rb.isKinematic = true;
        }
        else
        {
            IniciarPartida(posX);
        }


        bola.transform.position = new Vector2(0, 1);

        ResetarTudo();

        foreach (var time in GetComponentsInChildren<GerenciadorDeTime>())
        {
            time.Toques = 3;
        }

        foreach (var p in jogadores)
        {
            Jogador meuJogador = p.GetComponent<Jogador>();

            Bot meuBot = p.GetComponent<Bot>();

            if (meuJogador)
            {
                // A zero starting position is treated as not yet recorded, and the player stays
                // where it is.
                if (meuJogador.PegarPosicaoInicial() != Vector2.zero)
                {
                    meuJogador.transform.position = meuJogador.PegarPosicaoInicial();
                }

                meuJogador.Mao.transform.localPosition = Vector2.zero;
            }
            else
            {
                if (meuBot.PegarPosicaoInicial() != Vector2.zero)
                {
                    meuBot.transform.position = meuBot.PegarPosicaoInicial();
                }

                meuBot.Mao.transform.localPosition = Vector2.zero;
            }
        }
    }

    void IniciarPartida(float posX)
    {
        rb.isKinematic = false;

        // Restores the base mass, so a heavier power-up mass does not weaken the serve.
        rb.mass = 0.04f;

        float forca = Random.Range(3f, 6f);

        // For example, posX -1 and forca 4 push with (-4, 8): up and to the left.
        Vector2 direcao = new Vector2(posX * forca, 8);
        rb.AddForce(direcao);
    }

    /// <summary>
    /// Clears every power-up effect on players and the ball. A bot's reset is skipped while its
    /// recorded original value is zero.
    /// </summary>
    void ResetarTudo()
    {
        foreach (var p in jogadores)
        {
            Jogador meuJogador = p.GetComponent<Jogador>();

            Bot meuBot = p.GetComponent<Bot>();

            if (meuJogador)
            {
                meuJogador.ResetarVelocidade();

                meuJogador.ResetarPulo();

                meuJogador.ResetarTamanho();

                meuJogador.MaoQuebrada = false;

                meuJogador.Congelado = false;

                meuJogador.Explodido = false;
            }
            
            if (meuBot)
            {
                if (meuBot.PegarVelocidadeOriginal() != 0)
                {
                    meuBot.ResetarVelocidade();
                }

                if (meuBot.PegarPuloOriginal() != 0)
                {
                    meuBot.ResetarPulo();
                }

                if (meuBot.PegarTamanhoOriginal() != Vector3.zero)
                {
                    meuBot.ResetarTamanho();
                }

                meuBot.MaoQuebrada = false;

                meuBot.Congelado = false;

                meuBot.Explodido = false;
            }
        }

        bola.MaterialFisico.bounciness = 0.5f;
    }

    public void JogarDnv()
    {
        // Set before Reiniciar so the ball is held for a fresh countdown; Vitoria is cleared
        // before Reiniciar, which returns early on victory.
        contagem = 3;

        foreach (var time in times)
        {
            time.Pontos = 0;

            time.Toques = 3;

            time.SetarPontoMarcado(false);

            time.SetarMarcacao(true);

            time.ResetarContagem();
        }

        ResetarTudo();

        PainelVitoria.SetActive(false);

        Vitoria = false;

        Reiniciar(1f);
    }

    /// <summary>
    /// Reactivates every entry of Jogadores, hides the main Jogador and unpauses through Resumir so
    /// no body stays kinematic.
    /// </summary>
    public void VoltarAoMenu()
    {
        contagem = 3;

        podeMarcarPonto = false;

        for (int i = 0; i < Jogadores.Length; i++)
        {
            Jogadores[i].SetActive(true);
        }

        Jogador.SetActive(false);

        UIJogo.SetActive(false);

        PainelPausa.SetActive(false);

        UIMenu.SetActive(true);

        Vitoria = false;

        foreach (var time in times)
        {
            time.Pontos = 0;

            time.Toques = 3;

            time.SetarPontoMarcado(false);

            time.SetarMarcacao(true);

            time.ResetarContagem();
        }

        ResetarTudo();

        Reiniciar(1f);

        Resumir();
    }

    public void Resumir()
    {
        PainelPausa.SetActive(false);
        Pausado = false;
        pausa = false;
    }

    public void Pausar()
    {
        Pausado = !Pausado;
        pausa = Pausado;
    }

    public void Jogar()
    {
        podeMarcarPonto = true;

        // Activates the first numeroDeJogadores entries; with 2, indices 0 and 1 are on and any
        // later ones are off.
        for (int i = 0; i < Jogadores.Length; i++)
        {
            if(i >= numeroDeJogadores)
            {
                Jogadores[i].SetActive(false);
            }
            else
            {
                Jogadores[i].SetActive(true);
            }
        }

        // The main Jogador starts at x 2 with up to 2 players, otherwise at x 1.
        if(numeroDeJogadores <= 2)
        {
            Jogador.transform.position = new Vector2(2, -1);
        }
        else
        {
            Jogador.transform.position = new Vector2(1, -1);
        }

        Jogador.SetActive(true);

        UIJogo.SetActive(true);

        UILobby.SetActive(false);

        JogarDnv();
    }

    public void VolumeMaster()
    {
        MeuMixer.SetFloat("Master", Mathf.Log(Master.value) * 20);
        PlayerPrefs.SetFloat("Volume Geral", Master.value);
    }

    public void VolumeMusica()
    {
        MeuMixer.SetFloat("Musica", Mathf.Log(Musica.value) * 20);
        PlayerPrefs.SetFloat("Volume Musica", Musica.value);
    }

    public void VolumeFX()
    {
        MeuMixer.SetFloat("FX", Mathf.Log(FX.value) * 20);
        PlayerPrefs.SetFloat("Volume FX", FX.value);
    }

    public void Mutar()
    {
        if (TMute.isOn)
        {
            AudioListener.volume = 0;
            PlayerPrefs.SetInt("Mutado", 1);
        }
        else
        {
            AudioListener.volume = 1;
            PlayerPrefs.SetInt("Mutado", 0);
        }
    }

    public void AtivarJanela(GameObject janela)
    {
        janela.SetActive(true);
    }

    public void DesativarJanela(GameObject janela)
    {
        janela.SetActive(false);
    }

    public void OpAtivarJanela(GameObject janela)
    {
        // During a game this opens the pause panel instead of the window passed in.
        if (podeMarcarPonto)
        {
            PainelPausa.SetActive(true);
        }
        else
        {
            janela.SetActive(true);
        }
    }

    public void SetarNumeroDeJogadores(int valor)
    {
        // valor is a step, so 3 + 1 gives 4, clamped back to 3.
        numeroDeJogadores += valor;
        numeroDeJogadores = Mathf.Clamp(numeroDeJogadores, 1, 3);

        NumeroDeJogadoresTxt.text = numeroDeJogadores.ToString();
    }
}
