/*
 * Base for attributes that infer further selections from one selection. Subclasses implement
 * InferSelections, and MultipleSelBinding is null unless the binding is a
 * MultipleSelectionBinding_c.
 */
using CmdInterface;
using SolidCore;

namespace Controls
{
	public abstract class SelectionInferenceAttribute : UiAttribute
	{
		public SelectionInferenceAttribute()	: base()
		{
		}

		public MultipleSelectionBinding_c MultipleSelBinding
		{
			get { if (Binding is MultipleSelectionBinding_c)
				return Binding as MultipleSelectionBinding_c;
			return null;
			}
		}

		public abstract bool InferSelections(SelectionAttribute selAttr, Request_c request, DataPacket_c packet, SelectionHandle_c hSelection, SelectionHandleList_c deselectList);
	}
}
