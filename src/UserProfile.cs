using System.Collections.Generic;

/// <summary>
/// One operation of a table and how the user has answered it.
/// </summary>
[System.Serializable]
public class OperationData
{
    public int firstFactor;
    public int secondFactor;
    /// <summary>
    /// Correct answers in a row, 0 to 5.
    /// </summary>
    public int series;
    public int allAnswers;
    public int wrongAnswers;
}

/// <summary>
/// The user's progress: every multiplication a x b for a, b in 0..10 (in order of a, then b), every
/// division (a*b) : b = a for a in 0..10 and b in 1..10, and the finished learning sessions.
/// </summary>
[System.Serializable]
public class UserProfile
{
    public List<OperationData> multiplication = new List<OperationData>();
    public List<OperationData> division = new List<OperationData>();
    public int sessions;

    public UserProfile()
    {
        for (int a = 0; a <= 10; a++)
        {
            for (int b = 0; b <= 10; b++)
            {
                multiplication.Add(new OperationData { firstFactor = a, secondFactor = b });
                if (b > 0)
                    division.Add(new OperationData { firstFactor = a, secondFactor = b });
            }
        }
    }
}
