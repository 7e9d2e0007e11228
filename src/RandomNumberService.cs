/*
 * Gives other code random float and int values between two bounds by passing them to a shared
 * CryptoRandom, which is created in Start or on first use, whichever comes first.
 */
using System;
using System.Runtime.Serialization.Formatters.Binary;

public class RandomNumberService : Singleton<RandomNumberService> ,IService,IRandomNumberService
{
    CryptoRandom cryptoRandom;

    #region IRandomGen implementation

    public RandomNumberService()
    {

    }

    void Start()
    {
        cryptoRandom = new CryptoRandom();
    }

    public  float Range (float minValue, float maxValue)
    {
        // Creating the generator here lets Range work even when it is called before Start has run.
        if (cryptoRandom == null){
            cryptoRandom = new CryptoRandom();
        }
        return  cryptoRandom.Next(minValue, maxValue);
    }
    public  int Range (int minValue, int maxValue)
    {
        if (cryptoRandom == null){
            cryptoRandom = new CryptoRandom();
        }
        return cryptoRandom.Next(minValue, maxValue);
    }
    #endregion
    #region IService implementation


    #endregion
}
