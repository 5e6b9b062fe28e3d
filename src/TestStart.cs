/*
 * Start screen of the test: TestQuestion has App prepare random data and start the test before the
 * question page opens.
 */
using UnityEngine;

public class TestStart : Page
{
    public override void BackBtn()
    {
        ReturnBtn();
    }

    public void ReturnBtn()
    {
        ChangePage("START", AnimationDirection.RIGHT);
    }

    public void TestQuestion()
    {
        App.instance.CreateRandom();
        App.instance.StartTest();
        ChangePage("TEST", AnimationDirection.LEFT);
    }
}
