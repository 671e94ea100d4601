/*
 * Shows one letter on an alphabet pickup: SetLetter finds children named Alphabet_A through
 * Alphabet_Z, including inactive ones, and activates only the child whose letter exactly matches
 * the given string.
 */
using UnityEngine;

public class TomInGameItemAlphabet : TomInGameItem
{
    private Transform[] alphabet;

    public void SetLetter( string letter )
    {
        alphabet = new Transform[ 26 ];

        for ( int i = 0; i < alphabet.Length; ++i )
        {
            string name = ( (char)( i + 65 ) ).ToString();
            alphabet[ i ] = Radical.FindChildIncludingDeactivated( transform, string.Format( "Alphabet_{0}", name ) );
            if ( alphabet[ i ] != null )
            {
                alphabet[ i ].gameObject.SetActive( letter == name );
            }
        }
    }
}
