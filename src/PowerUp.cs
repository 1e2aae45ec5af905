using UnityEngine;

/// <summary>
/// A pick-up the ball passes through: Bola calls AoColidir for each player and bot on its side,
/// or with null for SpawnarPrefab, then destroys it.
/// </summary>
public class PowerUp : MonoBehaviour
{
    public enum Acao { Velocidade, Pulo, Tamanho, QuebrarMao, Congelar, Explodir, Quicar, SpawnarPrefab }

    public Acao AcaoAtual;

    public float Valor;

    public Sprite SpriteDaBola;

    public GameObject Prefab;

    public void AoColidir(GameObject alvo)
    {
        if (AcaoAtual == Acao.SpawnarPrefab)
        {
            Instantiate(Prefab, transform.position, Quaternion.identity);
            return;
        }

        // Bola puts the bounciness and its sprite back after about 10 s.
        if (AcaoAtual == Acao.Quicar)
        {
            Bola bola = FindObjectOfType<Bola>();
            bola.MaterialFisico.bounciness = Valor;
            bola.GetComponent<SpriteRenderer>().sprite = SpriteDaBola;
            return;
        }

        Rigidbody2D rb = alvo.GetComponent<Rigidbody2D>();

        if (AcaoAtual == Acao.Tamanho)
        {
            alvo.transform.localScale *= Valor;
        }
        else if (AcaoAtual == Acao.Congelar)
        {
            rb.velocity = Vector2.zero;
        }
        else if (AcaoAtual == Acao.Explodir)
        {
            rb.AddForce(new Vector2(0, Valor));
        }

        // The other effects last until ResetarTudo at the restart of the rally.
        Jogador jogador = alvo.GetComponent<Jogador>();

        if (jogador)
        {
            if (AcaoAtual == Acao.Velocidade) jogador.Velocidade *= Valor;
            if (AcaoAtual == Acao.Pulo) jogador.Pulo *= Valor;
            if (AcaoAtual == Acao.QuebrarMao) jogador.MaoQuebrada = true;
            if (AcaoAtual == Acao.Congelar) jogador.Congelado = true;
            if (AcaoAtual == Acao.Explodir) jogador.Explodido = true;
        }

        Bot bot = alvo.GetComponent<Bot>();

        if (bot)
        {
            if (AcaoAtual == Acao.Velocidade) bot.Velocidade *= Valor;
            if (AcaoAtual == Acao.Pulo) bot.Pulo *= Valor;
            if (AcaoAtual == Acao.QuebrarMao) bot.MaoQuebrada = true;
            if (AcaoAtual == Acao.Congelar) bot.Congelado = true;
            if (AcaoAtual == Acao.Explodir) bot.Explodido = true;
        }
    }
}
