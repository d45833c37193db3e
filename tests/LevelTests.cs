/*
 * Loads the level inside this process with Program.Load(false) and runs one PlayerLoop.Frame, so
 * Start has run on active behaviours, then checks the components directly.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Jobs that the screen line does not show, checked on the level's objects after its first frame.
/// </summary>
public class LevelTests
{
    [Fact]
    public void DecoySetupGivesTheGroupSpeedAndTurnsOffNestedColliders()
    {
        Program.Load(false);
        DecoyFire[] decoys = Level.decoys.GetComponentsInChildren<DecoyFire>();
        // Set to 1 first, so that the later check for 5 shows setup overwrote every decoy's speed
        // on the first frame.
        foreach (DecoyFire decoy in decoys) decoy.rotationSpeed = 1f;
        decoys[0].gun.SetActive(true);
        PlayerLoop.Frame();
        Assert.All(decoys, decoy => Assert.Equal(5f, decoy.rotationSpeed));
        Assert.False(decoys[0].gun.GetComponent<BoxCollider2D>().enabled);
        Assert.True(decoys[0].GetComponent<BoxCollider2D>().enabled);
    }

    [Fact]
    public void DecoySpritesGetTheLitMaterial()
    {
        Program.Load(false);
        PlayerLoop.Frame();
        Material lit = Level.decoys.GetComponent<ApplyMaterialToChildren>().newMaterial;
        SpriteRenderer[] sprites = Level.decoys.GetComponentsInChildren<SpriteRenderer>();
        Assert.Equal(20, sprites.Length);
        Assert.All(sprites, sprite => Assert.Same(lit, sprite.material));
    }
}
