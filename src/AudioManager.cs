/*
 * Plays one fixed clip per game event through a single audio source. Instance points to the last
 * AudioManager that woke, and PlayOneShot lets the sounds overlap.
 */
using UnityEngine;

public class AudioManager : MonoBehaviour
{
    public static AudioManager Instance { get; private set; }

    [SerializeField]
    private AudioSource source;

    [SerializeField]
    private AudioClip diceRoll, fightWin, fightLost, victory, gameover, button, playerTurn;

    private void Awake()
    {
        Instance = this;
    }

    public void DiceRoll() { source.PlayOneShot(diceRoll); }
    public void FightWin() { source.PlayOneShot(fightWin); }
    public void FightLost() { source.PlayOneShot(fightLost); }
    public void Victory() { source.PlayOneShot(victory); }
    public void Gameover() { source.PlayOneShot(gameover); }
    public void Button() { source.PlayOneShot(button); }
    public void PlayerTurn() { source.PlayOneShot(playerTurn); }
}
