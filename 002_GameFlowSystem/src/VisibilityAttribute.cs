/*
 * Builds the visibility attribute by storing the condition string and the depth argument into
 * fields inherited from BaseVisibilityAttribute.
 */
using UnityEngine;

public class VisibilityAttribute : BaseVisibilityAttribute {
	public VisibilityAttribute(string condition, int removeDepth = 0) {
		this.condition = condition;
		this.variablesDepth = removeDepth;
	}
}
