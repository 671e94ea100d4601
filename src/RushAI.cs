// A mob AI that charges at the runner instead of shooting (ATMob sets rush for it).
public class RushAI : ATAttackAI
{
}
