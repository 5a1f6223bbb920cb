/*
 * Switches which of several body-and-legs model pairs is visible and plays jump and crouch clips
 * on one legacy Animation component. EnableHero, DisableHero and RandomHero toggle the
 * GameObjects, using the Hero value directly as the array index. The animation methods and Update
 * share the waitForKuc flag, so a requested kuc clip waits until any jump clip has finished.
 */
using UnityEngine;
using System;

public class Player : MonoBehaviour
{
    public Animation anim;
    /// <summary>
    /// Indexed by Hero values. heroLegs must be at least as long as this array, because both loops
    /// index the two arrays up to heroBody.Length.
    /// </summary>
    public GameObject[] heroBody;
    public GameObject[] heroLegs;

    public enum Hero
    {
        dino,
        duck,
        elephant,
        frog,
        lion,
        pinguin,
        poo,
        sheep,
        squirrel,
        pig,
        hippo,
        flaming,
        birdClimb,
        baboon,
        camel,
        cobra,
        crab,
        deer,
        fox,
        giraffe,
        kangaroo,
        panda,
        pikachu,
        pinata,
        square,
        turdzan,
        circles,
        flatLine,
        RANDOM_HERO,
        LENGTH
    }

    /// <summary>
    /// This starts as dino, so until EnableHero runs, RandomHero never picks dino.
    /// </summary>
    private Hero currentHero;
    private bool waitForKuc = false;
    private string jump = "jump";
    private string jump2 = "jump2";
    private string kuc = "kuc";

    public void EnableHero(Hero hero)
    {
        for (int i = 0; i < heroBody.Length; i++)
        {
            if (i == (int)hero)
            {
                heroBody[i].SetActive(true);
                heroLegs[i].SetActive(true);
            }
            else
            {
                heroBody[i].SetActive(false);
                heroLegs[i].SetActive(false);
            }
        }

        currentHero = hero;
    }

    public void DisableHero()
    {
        for (int i = 0; i < heroBody.Length; i++)
        {
            heroBody[i].SetActive(false);
            heroLegs[i].SetActive(false);
        }
    }

    public void RandomHero()
    {
        Hero hero = Hero.dino;
        int counter = 0;
        do
        {
            // If 1001 rolls all match currentHero, the loop logs an error and keeps the last roll.
            if (counter++ > 1000)
            {
                Debug.LogError("wd exp");
                break;
            }
            // The int overload of Range excludes its max, so picks run from dino through flatLine
            // and never reach RANDOM_HERO or LENGTH.
            hero = (Hero)UnityEngine.Random.Range(0, (int)Hero.RANDOM_HERO);
        } while (hero == currentHero);
        EnableHero(hero);
    }

    public void PlayKucAnim()
    {
        // While a jump clip plays, the request is only remembered, and Update retries it each
        // frame once both jump clips have stopped.
        if (anim.IsPlaying(jump) || anim.IsPlaying(jump2))
            waitForKuc = true;
        else
        {
            waitForKuc = false;
            anim.Play(kuc);
        }
    }

    public void PlayJumpAnim()
    {
        // Starting a jump cancels any pending kuc request.
        waitForKuc = false;
        anim.Rewind();
        anim.Play(jump);
    }

    public void PlayHighJumpAnim()
    {
        waitForKuc = false;
        anim.Rewind();
        anim.Play(jump2);
    }



    void Update()
    {
        if (waitForKuc && !anim.IsPlaying(jump) && !anim.IsPlaying(jump2))
            PlayKucAnim();
    }
}
