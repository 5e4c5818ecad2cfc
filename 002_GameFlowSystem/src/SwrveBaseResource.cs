/*
 * The contract a game resource follows to take Swrve data: declare the class it handles, report
 * readiness, then Reset, ParseFromSwrveResource for each match, and ApplyToGame.
 */
using Swrve.ResourceManager;
using System;

public abstract class SwrveBaseResource
{
    public abstract string ResourceClass { get; }

    public  virtual bool IsReady() { return true; }
    public virtual bool IsBelongToResourceClass(string resourceClass)
    {
        // Uses exact, case-sensitive string equality, and a null ResourceClass matches nothing.
        return ResourceClass != null && ResourceClass.Equals(resourceClass);
    }

    public abstract void Reset();
    public abstract void ParseFromSwrveResource(SwrveResource res);
    public abstract void ApplyToGame();
}
