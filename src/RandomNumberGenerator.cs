using System;

public class RandomNumberGenerator
{
    private static Random r = new Random();
	
	/// <summary>
	/// This is a Roulette Randmoizer, It will chose a random index based on the weight array.
	/// It gets a array of weights,
	/// caluculates uniform weight and returns where the random number lies.
	/// eg. weights - 1,2,3,1
	
	///		(index)1 has more chance then (index)0 because its weight is more.
	///		(index)2 has more chance then index 1.
	/// </summary>
	/// <returns>The select.</returns>
	/// <param name="weight">Weight.</param>
    public static int RouletteSelect(float[] weight)
    {

        float weightSum = 0f;
        for (int i = 0; i < weight.Length; ++i)
        {
            weightSum += weight[i];
        }
        // Scales a draw in [0,1) to the weight total, then subtracts weights until it reaches
        // zero. With 1,2,3,1 (sum 7), a draw of 0.5 gives 3.5: after 1 and 2 it is 0.5, after 3 it
        // is -2.5, so index 2.
        double draw = randUniformPositive() * weightSum;
        for (int i = 0; i < weight.Length; ++i)
        {
            draw -= weight[i];
            if (draw <= 0)
            {
                return i;
            }
        }
        return weight.Length - 1;
    }

    private static double randUniformPositive()
    {
        return r.NextDouble();
    }
}
