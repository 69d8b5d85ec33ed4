/*
 * Adds a body-direction value at slot 4 of the shared parameter array. Its init runs the base init
 * and then sets that value to -1, so a subclass must allocate m_properties before calling it.
 */
namespace match.playback.behavior
{
  abstract class ActionAnimationParametersBase : Parameters
  {
    protected ActionAnimationParametersBase()
    {
    }


    public Parameters Base { get { return this; } }


    public int BodyDir {
      get { return m_properties[(int)Property.BodyDir]; }
      set { m_properties[(int)Property.BodyDir] = value; }
    }

    protected void init()
    {
      base.init();
      BodyDir = -1;
    }


    enum Property
    {
      BodyDir = 4
    }
  } // ActionAnimationParametersBase
}
