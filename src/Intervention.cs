/*
 * Wraps an intervention definition and a stack of callbacks to run when it ends. EndIntervention
 * pops and invokes them in reverse order of registration until the stack is empty, so a second
 * call runs nothing unless new callbacks were added.
 */
using System.Collections.Generic;

public class Intervention
{
    private InterventionDef m_definition;

    private Stack<OnInterventionEnd> m_onEndStack = new Stack<OnInterventionEnd>();
    public delegate void OnInterventionEnd();

    public Intervention(InterventionDef definition)
    {
        m_definition = definition;
    }

    public void EndIntervention()
    {
        while (m_onEndStack.Count > 0)
        {
            OnInterventionEnd onEnd = m_onEndStack.Pop();
            onEnd();
        }
    }

    public void AddOnInterventionEnd(OnInterventionEnd onInterventionEnd)
    {
        m_onEndStack.Push(onInterventionEnd);
    }

    public string GetID()
    {
        return m_definition.GetID();
    }

    public InterventionDef GetDefinition()
    {
        return m_definition;
    }
}
