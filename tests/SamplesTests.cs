/*
 * Runs the Samples scene with waits, touches, buttons, axes and platform commands, reading the
 * object lists printed by objects to check bullet flight, scene loads, the joystick on each
 * platform and enemy replacement.
 */
using System.Globalization;
using System.Text.RegularExpressions;
using Xunit;

public class SamplesTests {
    [Fact]
    public void BulletFliesForwardForTwoSecondsThenIsDestroyed() {
        string output = ExampleRun.Run("Samples", "wait 1", "objects", "wait 1.5", "objects");
        Match flying = Regex.Match(output, @"Bullet active \(0\.00, 0\.00, ([\d.]+)\)");
        // InvariantCulture reads the dot whatever the machine's culture; after one second the
        // bullet is expected between 0.7 and 1.1 along z, and after 2.5 it is gone, so only the
        // first list shows it.
        Assert.InRange(float.Parse(flying.Groups[1].Value, CultureInfo.InvariantCulture), 0.7f, 1.1f);
        Assert.Equal(1, ExampleRun.Count(output, "Bullet active"));
    }

    [Fact]
    public void AnyEasyButtonReleasedLoadsStartMenu() {
        Assert.Contains("level loaded: StartMenu", ExampleRun.Run("Samples", "button Fire"));
    }

    [Fact]
    public void GuiLayerMainMenuButtonLoadsStartMenu() {
        string output = ExampleRun.Run("Samples", "click Main menu");
        Assert.Contains("label: Multi layers/camera example and reserved area", output);
        Assert.Contains("level loaded: StartMenu", output);
    }

    [Theory]
    [InlineData("WindowsPlayer", "EasyJoystick visible=False JoystickAxis=(1.00, 0.00)")]
    [InlineData("Android", "EasyJoystick visible=True JoystickAxis=(0.00, 0.00)")]
    public void ManualControlDrivesAHiddenJoystickOnWindows(string platform, string joystick) {
        Assert.Contains(joystick, ExampleRun.Run("Samples", "platform " + platform, "axis Horizontal 1", "objects"));
    }

    [Fact]
    public void TouchingAnEnemyReplacesItAtTheTopOfTheScreen() {
        string output = ExampleRun.Run("Samples", "touch Nothing", "objects", "touch Enemy", "objects");
        // lists[1] holds the text after the first GuiLayer line, from touching nothing, and
        // lists[2] that after touching the enemy; this relies on GuiLayer printing once per list,
        // ahead of the enemies.
        string[] lists = output.Split("GuiLayer active");
        Assert.Contains("Enemy active (1.00, 0.00, 0.00)", lists[1]);
        Assert.DoesNotContain("(Clone)", lists[1]);
        Assert.DoesNotContain("Enemy active", lists[2]);
        Assert.Matches(@"Enemy\(Clone\) active \(-?[\d.]+, 3\.84, -9\.40\)", lists[2]);
    }

    [Fact]
    public void AfterTheSceneIsLoadedAgainATouchReplacesTheEnemyOnce() {
        string output = ExampleRun.Run("Samples", "load Samples", "touch Enemy", "objects");
        // After the reload, one touch must give only one clone.
        Assert.Equal(1, ExampleRun.Count(output, "Enemy(Clone) active"));
    }
}
