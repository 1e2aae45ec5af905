/*
 * Each frame, shows the team's remaining touches and score, turns a negative touch count into a
 * point for the other team, and copies the shared point flag into the match manager's Lock.
 * EntregarPonto, called by the ball or by running out of touches, starts a 2-second timer. When
 * the timer ends, the team asks the manager to serve toward the other side and clears the shared
 * flag. A GerenciadorDePartidas must be on a parent, with the rival team under the same parent.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One team's score and touches; the static pontoMarcado flag is shared by both teams and marks a
/// point scored and waiting for reset.
/// </summary>
public class GerenciadorDeTime : MonoBehaviour
{
    public int Pontos;

    public int Toques;

    public GameObject[] ConjuntoDosToques;

    public Text PontosTxt;

    public Text PontoMarcadoTxt;

    GerenciadorDePartidas gerenciadorDePartidas;

    /// <summary>
    /// Lets this team give the opponent at most one point per rally; it is cleared on giving one
    /// and restored after the reset.
    /// </summary>
    bool podeMarcarPonto;

    bool pontoEntregue;

    static bool pontoMarcado;

    /// <summary>
    /// Seconds since the point, counted only while contar is set and the game is unpaused.
    /// </summary>
    float contagemAteReset;

    bool contar;

    public void SetarMarcacao(bool marcacao)
    {
        podeMarcarPonto = marcacao;
    }

    public void SetarPontoMarcado(bool pontoMarcado)
    {
        GerenciadorDeTime.pontoMarcado = pontoMarcado;
    }

    public bool PegarPontoMarcado()
    {
        return pontoMarcado;
    }

    public void ResetarContagem()
    {
        contagemAteReset = 0;
        contar = false;
    }
    
    void Start()
    {
        Toques = 3;
        gerenciadorDePartidas = GetComponentInParent<GerenciadorDePartidas>();
        podeMarcarPonto = true;
    }

    void Update()
    {
        if(Toques < 0)
        {
            EntregarPonto();
            PontoMarcadoTxt.text = "4 touches!";
        }

        // ConjuntoDosToques needs at least 3 entries, one icon per remaining touch.
        for (int i = 0; i < 3; i++)
        {
            if (i < Toques)
            {
                ConjuntoDosToques[i].SetActive(true);
            }
            else
            {
                ConjuntoDosToques[i].SetActive(false);
            }
        }

        PontosTxt.text = Pontos.ToString();

        if (!gerenciadorDePartidas.Vitoria)
        {
            // After victory Lock is left as the manager set it, true.
            gerenciadorDePartidas.Lock = pontoMarcado;
        }

        if (contar && !gerenciadorDePartidas.Pausado)
        {
            contagemAteReset += Time.deltaTime;
        }

        if (contagemAteReset >= 2)
        {
            if (!gerenciadorDePartidas.Vitoria)
            {
                // A team at x = -5 clamps to -1, so Reiniciar(1) serves toward positive x, away
                // from it.
                float lado = Mathf.Clamp(transform.position.x, -1f, 1f);

                gerenciadorDePartidas.Reiniciar(-lado);

                Toques = 3;

                if (pontoEntregue)
                {
                    podeMarcarPonto = true;
                    pontoEntregue = false;
                }
            }
            // The flag is cleared even after victory, which lets the manager show the victory
            // panel.
            pontoMarcado = false;
            contagemAteReset = 0;
            contar = false;
        }
    }

    void LateUpdate()
    {
        if (pontoMarcado)
        {
            PontoMarcadoTxt.gameObject.SetActive(true);
        }
        else
        {
            PontoMarcadoTxt.gameObject.SetActive(false);
        }
    }

    public void EntregarPonto()
    {
        if (!gerenciadorDePartidas.Vitoria)
        {
            pontoMarcado = true;
            contar = true;

            // Every other team under the same parent is credited, but podeMarcarPonto lets this
            // rally award only one point.
            foreach (var time in transform.parent.GetComponentsInChildren<GerenciadorDeTime>())
            {
                if (time != this)
                {
                    if (podeMarcarPonto && gerenciadorDePartidas.PegarPermissao())
                    {
                        time.Pontos++;
                        podeMarcarPonto = false;
                        pontoEntregue = true;
                    }
                }
            }
        }
    }
}
