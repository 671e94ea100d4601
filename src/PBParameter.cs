// Princess Bubblegum's (and the other characters') runner parameters: the same active skill as Jake's.
public class PBParameter : JakeParameter
{
}
