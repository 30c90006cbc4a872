using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using PaddleGame;
using RedFiveLabs.Mobile.Sensor;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The game's rules through its own classes, on a 240 by 320 screen where a tick moves the
    /// ball 5 px along each axis.
    /// </summary>
    public class GameRulesTests
    {
        const BindingFlags Any = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance;

        [Fact]
        public void TiltPlacesThePaddleAtTheMeanOfTheLastFiveReadingsWhileInPlay()
        {
            Game.Reset();
            Paddle paddle = Paddle.Instance;
            AccelerationSensor sensor = (AccelerationSensor)typeof(Paddle).GetField("sensor", Any).GetValue(paddle);
            Func<float, float> place = y => 95 - 190 * y / (float)Math.Sqrt(y * y + 81);

            sensor.Read(new StringReader("0 -2 9\n0 -2 9\n0 -2 9\n0 -2 9\n"));
            Assert.Equal(place(-2) * 4 / 5, paddle.x, 3);
            sensor.Read(new StringReader("0 -2 9\n0 0 0\n"));
            Assert.Equal(place(-2), paddle.x, 3);
            Ball.pause = true;
            sensor.Read(new StringReader("0 2 9\n"));
            Assert.Equal(place(-2), paddle.x, 3);
            Ball.pause = false;
            sensor.Read(new StringReader("0 2 9\n"));
            Assert.Equal((place(-2) * 4 + place(2)) / 5, paddle.x, 3);
        }
    }
}
