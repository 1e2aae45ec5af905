/*
 * Exercises the game scripts through the engine classes in stubs. Each test gets a new scene from
 * the field initializer, advances time with Cena.Quadros, fakes contacts with Sobre, Bater and
 * Passar, and then checks texts, active flags, velocities and positions. Montar empties only the
 * scene list. Input and PlayerPrefs keep their static contents, so the values that Som writes
 * remain for any test that runs after it. The touch counter Toques counts down: it starts at 3 and
 * loses one for each hit that counts.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// The scripts and the stand-in keep static state, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// One test for each thing the game does, then the rules they rest on; each builds the scene anew.
/// </summary>
public class Testes
{
    /// <summary>
    /// xUnit creates a new instance for every test, so this initializer builds a separate scene
    /// each time. It runs before the constructor.
    /// </summary>
    Cena cena = Cena.Montar();

    GerenciadorDePartidas partida => cena.Partida;

    public Testes()
    {
        // The call comes before any frame, so it runs before any Start.
        cena.Esquerdo.SetarPontoMarcado(false);
    }

    static Rigidbody2D Corpo(Component componente) => componente.GetComponent<Rigidbody2D>();

    // Jogar with one player, then the countdown and the serve.
    void IniciarJogo()
    {
        // The first frame runs every Start while the human is still hidden. The 3 s after Jogar
        // (60 frames) cover the countdown and the serve, which ContagemESaque shows arriving
        // before 2.55 s.
        Cena.Quadros(0.05f);
        partida.Jogar();
        Cena.Quadros(3);
    }

    void MarcarNoChao(GerenciadorDeTime lado)
    {
        cena.Sobre(lado);
        cena.Bater(cena.Chao);
        // One frame after the floor hit lets the scripts show the point.
        Cena.Quadros(0.05f);
    }

    static PowerUp NovoPowerUp(PowerUp.Acao acao, float valor)
    {
        GameObject objeto = new GameObject("PowerUp");
        // Passar sends this collider, so a PowerUp built here must have one.
        objeto.AddComponent<Collider2D>();
        PowerUp powerUp = objeto.AddComponent<PowerUp>();
        powerUp.AcaoAtual = acao;
        powerUp.Valor = valor;
        return powerUp;
    }

    void Passar(PowerUp powerUp)
    {
        // The power-up is applied on the ball's trigger entry. The PowerUps test then finds the
        // power-up destroyed through the bool conversion.
        cena.Bola.gameObject.SendMessage("OnTriggerEnter2D", powerUp.GetComponent<Collider2D>());
    }

    [Fact]
    public void ContagemESaque()
    {
        Rigidbody2D bola = Corpo(cena.Bola);

        // The countdown runs without Jogar. After 1 frame it reads "3", after 1.05 s "2" and after
        // 1.55 s "1", while the ball is still held at (0, 1).
        Cena.Quadros(0.05f);
        Assert.Equal("3", partida.Contador.text);
        Cena.Quadros(1);
        Assert.Equal("2", partida.Contador.text);
        Cena.Quadros(0.5f);
        Assert.Equal("1", partida.Contador.text);
        Assert.True(bola.isKinematic);
        Assert.Equal(new Vector3(0, 1, 0), cena.Bola.transform.position);
        Assert.Equal(Vector2.zero, bola.velocity);

        // At 2.55 s the ball has been released.
        Cena.Quadros(1);
        Vector2 saque = bola.velocity;
        Assert.False(bola.isKinematic);
        Assert.InRange(saque.x, 1.5f, 3f);
        // A precision of 3 compares after rounding to three decimals.
        Assert.Equal(4, saque.y, 3);

        Cena.Quadros(1);
        // The velocity stays the same because no gravity or movement is simulated on these bodies.
        Assert.Equal(saque, bola.velocity);
    }

    [Fact]
    public void LobbyEJogar()
    {
        Cena.Quadros(1.5f);
        // The score is set before Jogar; the expected "0" below shows that Jogar clears it.
        cena.Direito.Pontos = 5;
        partida.AtivarJanela(partida.UILobby);
        partida.SetarNumeroDeJogadores(1);
        Assert.Equal("2", partida.NumeroDeJogadoresTxt.text);

        partida.Jogar();
        Cena.Quadros(0.05f);
        // With a count of 2, bots 0 and 1 play and bot 2, on the human's team, is hidden. With 3,
        // as in NumeroDeJogadoresEntre1E3, all three play and the human starts at x = 1.
        Assert.Equal(new[] { true, true, false }, cena.Bots.Select(b => b.gameObject.activeSelf));
        Assert.True(cena.Humano.gameObject.activeSelf);
        Assert.Equal(2, cena.Humano.transform.position.x);
        Assert.True(partida.UIJogo.activeSelf);
        Assert.False(partida.UILobby.activeSelf);
        Assert.Equal("0", cena.Direito.PontosTxt.text);
        Assert.Equal("3", partida.Contador.text);
    }

    [Fact]
    public void Toques()
    {
        IniciarJogo();
        cena.Sobre(cena.Direito);
        // Two hits 0.25 s apart both count: 3 − 2 = 1 touch left, with one marker shown.
        cena.Bater(cena.Humano.Mao);
        Cena.Quadros(0.25f);
        cena.Bater(cena.Humano.Mao);
        Cena.Quadros(0.05f);
        Assert.Equal(1, cena.Direito.Toques);
        Assert.Equal(1, cena.Direito.ConjuntoDosToques.Count(t => t.activeSelf));

        cena.Sobre(cena.Esquerdo);
        Cena.Quadros(0.25f);
        // No frame follows this hit, yet the right side is already back to 3 and the left side has
        // 2 left.
        cena.Bater(cena.Bots[0].Mao);
        Assert.Equal(3, cena.Direito.Toques);
        Assert.Equal(2, cena.Esquerdo.Toques);
    }

    [Fact]
    public void PontoNoChao()
    {
        IniciarJogo();
        // The bot's speed and the human's position are changed so that the restart can be seen
        // putting them back.
        cena.Bots[0].Velocidade = 9;
        cena.Humano.transform.position = Vector2.zero;
        cena.Esquerdo.Toques = 1;
        // The ball lands on the left floor with 1 touch left there. The right side scores "1", the
        // left shows "Point!" and the match locks.
        MarcarNoChao(cena.Esquerdo);
        Assert.Equal("1", cena.Direito.PontosTxt.text);
        Assert.Equal("Point!", cena.Esquerdo.PontoMarcadoTxt.text);
        Assert.True(cena.Esquerdo.PontoMarcadoTxt.gameObject.activeSelf);
        Assert.True(partida.Lock);

        // The timeline is 0.05 s for the point frame, 1.5 s, then 1 s paused, then 0.35 s: 1.9 s
        // unpaused and still locked. After 0.2 s more (2.1 s) the lock is off, so the paused
        // second does not count.
        Cena.Quadros(1.5f);
        partida.Pausar();
        Cena.Quadros(1);
        partida.Pausar();
        Cena.Quadros(0.35f);
        Assert.True(partida.Lock);

        Cena.Quadros(0.2f);
        Assert.False(partida.Lock);
        // After the restart the serve goes toward positive x, the left side's counter is back to
        // 3, and the human and the bot are back to their start values.
        Assert.True(Corpo(cena.Bola).velocity.x > 0);
        Assert.Equal(3, cena.Esquerdo.Toques);
        Assert.Equal(new Vector3(2, -1, 0), cena.Humano.transform.position);
        Assert.Equal(4, cena.Bots[0].Velocidade);
    }

    [Fact]
    public void QuartoToque()
    {
        IniciarJogo();
        cena.Sobre(cena.Direito);

        for (int i = 0; i < 4; i++)
        {
            // Four hits 0.25 s apart on the right side. The fourth gives "4 touches!" and a point
            // to the left.
            cena.Bater(cena.Humano.Mao);
            Cena.Quadros(0.25f);
        }

        Assert.Equal("4 touches!", cena.Direito.PontoMarcadoTxt.text);
        Assert.Equal(1, cena.Esquerdo.Pontos);
    }

    [Fact]
    public void VitoriaEJogarDeNovo()
    {
        IniciarJogo();
        // One point short of 7, so this floor hit wins the match.
        cena.Direito.Pontos = 6;
        MarcarNoChao(cena.Esquerdo);
        // At 0.05 + 1.9 s Vitoria is set but the victory panel is still hidden. By 2.1 s, with the
        // floor hit, it shows, and the score stays 7.
        Cena.Quadros(1.9f);
        Assert.True(partida.Vitoria);
        Assert.False(partida.PainelVitoria.activeSelf);

        Cena.Quadros(0.2f);
        cena.Bater(cena.Chao);
        Assert.True(partida.PainelVitoria.activeSelf);
        Assert.Equal(7, cena.Direito.Pontos);

        // JogarDnv clears the score and starts the countdown again from "3".
        partida.JogarDnv();
        Cena.Quadros(0.05f);
        Assert.Equal("0", cena.Direito.PontosTxt.text);
        Assert.False(partida.PainelVitoria.activeSelf);
        Assert.Equal("3", partida.Contador.text);
    }

    [Fact]
    public void Pausa()
    {
        IniciarJogo();
        Rigidbody2D bola = Corpo(cena.Bola);
        // Holding D gives the human a horizontal velocity before the pause.
        Motor.Segurar(KeyCode.D);
        Cena.Quadros(0.05f);
        Vector2 antes = bola.velocity;

        // Escape pauses the game: the bodies go kinematic with zero velocity, and the panel opens.
        Cena.Tecla(KeyCode.Escape);
        Assert.True(partida.PainelPausa.activeSelf);
        Assert.True(bola.isKinematic && Corpo(cena.Humano).isKinematic);
        Assert.Equal(Vector2.zero, bola.velocity);
        Assert.Equal(Vector2.zero, Corpo(cena.Humano).velocity);

        // P resumes the game, and the ball gets back the velocity it had before the pause. D is
        // released only afterwards.
        Cena.Tecla(KeyCode.P);
        Motor.Soltar(KeyCode.D);
        Assert.False(partida.PainelPausa.activeSelf);
        Assert.False(bola.isKinematic || Corpo(cena.Humano).isKinematic);
        Assert.Equal(antes, bola.velocity);

        // Pausar and Resumir, called directly, toggle Pausado without any frame.
        partida.Pausar();
        Assert.True(partida.Pausado);
        partida.Resumir();
        Assert.False(partida.Pausado);
    }

    [Fact]
    public void VoltarAoMenu()
    {
        IniciarJogo();
        cena.Direito.Pontos = 2;
        // After VoltarAoMenu, 3 s of frames and a floor hit add no point. The menu is shown, the
        // human is hidden and all three bots are active.
        partida.VoltarAoMenu();
        Cena.Quadros(3);
        MarcarNoChao(cena.Esquerdo);

        Assert.True(partida.UIMenu.activeSelf);
        Assert.False(partida.UIJogo.activeSelf || cena.Humano.gameObject.activeSelf);
        Assert.All(cena.Bots, b => Assert.True(b.gameObject.activeSelf));
        Assert.Equal("0", cena.Direito.PontosTxt.text);
    }

    [Fact]
    public void Som()
    {
        // These are written before the first frame so that Start reads them. They stay in
        // PlayerPrefs after this test.
        PlayerPrefs.SetInt("Mutado", 1);
        PlayerPrefs.SetFloat("Volume Geral", 1);
        PlayerPrefs.SetFloat("Volume Musica", 0.5f);
        PlayerPrefs.SetFloat("Volume FX", 1);
        Cena.Quadros(0.05f);
        Assert.True(partida.TMute.isOn);
        Assert.Equal(0, AudioListener.volume);
        partida.MeuMixer.GetFloat("Musica", out float musica);
        // The mixer stores 20 × natural log of the volume: 20 × ln 0.5 ≈ −13.863, and for 0.25 it
        // is about −27.726.
        Assert.Equal(20 * System.Math.Log(0.5), musica, 3);

        // The listener wired in Montar runs VolumeMaster, which updates both the mixer and
        // PlayerPrefs.
        partida.Master.value = 0.25f;
        partida.MeuMixer.GetFloat("Master", out float geral);
        Assert.Equal(20 * System.Math.Log(0.25), geral, 3);
        Assert.Equal(0.25f, PlayerPrefs.GetFloat("Volume Geral"));

        // Unmuting brings the listener volume back to 1 and saves 0 under "Mutado".
        partida.TMute.isOn = false;
        Assert.Equal(1, AudioListener.volume);
        Assert.Equal(0, PlayerPrefs.GetInt("Mutado"));
    }

    [Fact]
    public void Janelas()
    {
        Cena.Quadros(0.05f);
        partida.AtivarJanela(partida.PainelOpcoes);
        Assert.True(partida.PainelOpcoes.activeSelf);
        partida.DesativarJanela(partida.PainelOpcoes);
        Assert.False(partida.PainelOpcoes.activeSelf);
        // From the menu, OpAtivarJanela opens the options panel. After Jogar it opens the pause
        // panel instead and leaves the options closed.
        partida.OpAtivarJanela(partida.PainelOpcoes);
        Assert.True(partida.PainelOpcoes.activeSelf);

        partida.DesativarJanela(partida.PainelOpcoes);
        partida.Jogar();
        partida.OpAtivarJanela(partida.PainelOpcoes);
        Assert.True(partida.PainelPausa.activeSelf);
        Assert.False(partida.PainelOpcoes.activeSelf);
    }

    [Fact]
    public void PowerUps()
    {
        IniciarJogo();
        // With the ball over the right side, only that side's players are affected: the human's
        // speed goes from 5 to 10, and bot 0 on the left stays at 4.
        cena.Sobre(cena.Direito);
        PowerUp velocidade = NovoPowerUp(PowerUp.Acao.Velocidade, 2);
        Passar(velocidade);
        Assert.Equal(10, cena.Humano.Velocidade);
        Assert.Equal(4, cena.Bots[0].Velocidade);
        Assert.False(velocidade);

        PowerUp quicar = NovoPowerUp(PowerUp.Acao.Quicar, 0.9f);
        quicar.SpriteDaBola = new Sprite();
        Passar(quicar);
        // At 9.9 s the bounciness of 0.9 and the new sprite are still on the ball. By 10.1 s the
        // bounciness is back to 0.5 and the sprite is another one.
        Cena.Quadros(9.9f);
        SpriteRenderer sprite = cena.Bola.GetComponent<SpriteRenderer>();
        Assert.Equal(0.9f, cena.Bola.MaterialFisico.bounciness);
        Assert.Same(quicar.SpriteDaBola, sprite.sprite);
        Cena.Quadros(0.2f);
        Assert.Equal(0.5f, cena.Bola.MaterialFisico.bounciness);
        Assert.NotSame(quicar.SpriteDaBola, sprite.sprite);

        PowerUp spawnar = NovoPowerUp(PowerUp.Acao.SpawnarPrefab, 0);
        // The prefab object is itself in the scene with the "Extra" tag. The scene list keeps
        // creation order, so the copy is at index 1, placed at the power-up's position (5, 5).
        spawnar.Prefab = new GameObject("Extra") { tag = "Extra" };
        spawnar.transform.position = new Vector2(5, 5);
        Passar(spawnar);
        Assert.Equal(new Vector3(5, 5, 0), GameObject.FindGameObjectsWithTag("Extra")[1].transform.position);
    }

    [Fact]
    public void BolaPerdidaESom()
    {
        Cena.Quadros(0.05f);
        // A ball at y = −11 is put back at (0, 1) within one frame.
        cena.Bola.transform.position = new Vector2(0, -11);
        Cena.Quadros(0.05f);
        Assert.Equal(new Vector3(0, 1, 0), cena.Bola.transform.position);

        AudioSource audio = cena.Bola.GetComponent<AudioSource>();
        audio.time = 3;
        // The hit alone, with no frame after it, sets the playback time to 0.11.
        cena.Bater(cena.Bots[0].Mao);
        Assert.Equal(0.11f, audio.time);
    }

    [Fact]
    public void Camera()
    {
        cena.Camera.Offset = new Vector3(1, 2, -10);
        Cena.Quadros(0.05f);
        cena.Bola.transform.position = new Vector2(3, 2);
        // The ball at (3, 2, 0) plus the offset (1, 2, −10) gives the camera (4, 4, −10).
        Cena.Quadros(0.05f);
        Assert.Equal(new Vector3(4, 4, -10), cena.Camera.transform.position);
    }

    [Fact]
    public void Jogadores()
    {
        IniciarJogo();
        Rigidbody2D corpo = Corpo(cena.Humano);
        Motor.Segurar(KeyCode.D);
        Motor.Segurar(KeyCode.W);
        Cena.Quadros(0.05f);
        Motor.Soltar(KeyCode.D);
        Motor.Soltar(KeyCode.W);
        // With D held, x = 1 × 5 = 5. The body has mass 1, so the jump adds 400 × 0.02 / 1 = 8 to
        // y.
        Assert.Equal(5, corpo.velocity.x);
        Assert.Equal(8, corpo.velocity.y, 3);

        cena.Humano.Congelado = true;
        // While the human is frozen, A is ignored and x stays 5.
        Cena.Tecla(KeyCode.A);
        Assert.Equal(5, corpo.velocity.x);

        Bot bot = cena.Bots[0];
        cena.Sobre(cena.Esquerdo);
        bot.MaoQuebrada = true;
        Cena.Quadros(0.05f);
        // The ball is to the right of bot 0, so the bot runs at +4. Its broken hand is hidden.
        Assert.Equal(4, Corpo(bot).velocity.x);
        Assert.False(bot.Mao.activeSelf);

        cena.Sobre(cena.Direito);
        Cena.Quadros(0.05f);
        // Once the ball is over the other side, the bot stops.
        Assert.Equal(0, Corpo(bot).velocity.x);
    }

    [Fact]
    public void EfeitosNosJogadoresAteORecomeco()
    {
        IniciarJogo();
        Jogador humano = cena.Humano;
        cena.Sobre(cena.Direito);
        Passar(NovoPowerUp(PowerUp.Acao.Explodir, 100));
        // Explodir with 100 adds 100 × 0.02 / 1 = 2 to the human's vertical velocity.
        Assert.Equal(2, Corpo(humano).velocity.y, 3);

        foreach (var acao in new[] { PowerUp.Acao.Pulo, PowerUp.Acao.Tamanho, PowerUp.Acao.QuebrarMao, PowerUp.Acao.Congelar })
        {
            Passar(NovoPowerUp(acao, 2));
        }

        Cena.Quadros(0.05f);
        Assert.Equal(800, humano.Pulo);
        Assert.Equal(new Vector3(2, 2, 2), humano.transform.localScale);
        Assert.False(humano.Mao.activeSelf);
        Assert.True(humano.Explodido && humano.Congelado);
        // Freezing zeroes the velocity, and Pulo (×2 → 800), Tamanho (×2 → scale 2) and the broken
        // hand hold until the next point.
        Assert.Equal(Vector2.zero, Corpo(humano).velocity);

        MarcarNoChao(cena.Direito);
        Cena.Quadros(2);
        // Two seconds after the point every effect is undone, and the jump, scale, hand and flags
        // are back to their start values.
        Assert.Equal(400, humano.Pulo);
        Assert.Equal(new Vector3(1, 1, 1), humano.transform.localScale);
        Assert.True(humano.Mao.activeSelf);
        Assert.False(humano.Explodido || humano.Congelado);
    }

    [Fact]
    public void PausaNaoFuncionaNoMenuNemAposVitoria()
    {
        Cena.Quadros(0.05f);
        // P on the menu does not pause.
        Cena.Tecla(KeyCode.P);
        Assert.False(partida.Pausado);

        IniciarJogo();
        cena.Direito.Pontos = 7;
        Cena.Quadros(0.05f);
        Cena.Tecla(KeyCode.Escape);
        // Once a side has 7 points, Escape does not pause either.
        Assert.False(partida.Pausado);
    }

    [Fact]
    public void ToqueNaoContaComBolaParadaTravadoNemDuasVezesEm02s()
    {
        IniciarJogo();
        Rigidbody2D bola = Corpo(cena.Bola);
        Vector2 saque = bola.velocity;
        bola.velocity = Vector2.zero;
        cena.Sobre(cena.Direito);
        // A hit while the ball has zero velocity leaves the count at 3.
        cena.Bater(cena.Humano.Mao);
        Assert.Equal(3, cena.Direito.Toques);

        bola.velocity = saque;
        cena.Bater(cena.Humano.Mao);
        Cena.Quadros(0.1f);
        // The first hit with velocity counts (2 left); a second hit 0.1 s later does not.
        cena.Bater(cena.Humano.Mao);
        Assert.Equal(2, cena.Direito.Toques);

        MarcarNoChao(cena.Direito);
        Cena.Quadros(0.25f);
        // Just after a point, a hit during the lock is not counted, and the counter keeps 2 until
        // the restart.
        cena.Bater(cena.Humano.Mao);
        Assert.Equal(2, cena.Direito.Toques);
    }

    [Fact]
    public void NumeroDeJogadoresEntre1E3()
    {
        Cena.Quadros(0.05f);
        // From the starting count of 1, a step of −1 stays at 1. Three steps of +1 stop at 3.
        partida.SetarNumeroDeJogadores(-1);
        Assert.Equal("1", partida.NumeroDeJogadoresTxt.text);

        for (int i = 0; i < 3; i++)
        {
            partida.SetarNumeroDeJogadores(1);
        }

        Assert.Equal("3", partida.NumeroDeJogadoresTxt.text);
        partida.Jogar();
        Assert.All(cena.Bots, b => Assert.True(b.gameObject.activeSelf));
        Assert.Equal(1, cena.Humano.transform.position.x);
    }

    [Fact]
    public void RecomecoSemPosicaoGuardadaNemOriginaisDoBot()
    {
        // Bot 0 is moved before its Start; the bot's speed and scale still read 4 and 1 after the
        // first frame.
        cena.Bots[0].transform.position = Vector2.zero;
        Cena.Quadros(0.05f);
        Assert.Equal(4, cena.Bots[0].Velocidade);
        Assert.Equal(new Vector3(1, 1, 1), cena.Bots[0].transform.localScale);

        cena.Bots[0].transform.position = new Vector2(-1, -1);
        // Reiniciar, called directly here, leaves bot 0 where it was put at (−1, −1).
        partida.Reiniciar(1);
        Assert.Equal(new Vector3(-1, -1, 0), cena.Bots[0].transform.position);
    }
}
