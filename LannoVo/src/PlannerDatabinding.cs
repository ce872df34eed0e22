/*
 * Provides a base class whose virtual hooks for inserting, updating, deleting and reading
 * PlannerItem objects all do nothing, so a subclass overrides only the operations it needs.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
	
namespace LannoVo
{
	public class PlannerDatabinding
	{        
		public PlannerDatabinding()
		{
		}

        public virtual void Insert(PlannerItem plannerItem)
        { 
        }

        public virtual void Update(PlannerItem plannerItem)
        { 
        }

        public virtual void UpdateDetailEdit(PlannerItem plannerItem)
        { 
        }

        public virtual void Delete(PlannerItem plannerItem)
        { 
        }

        public virtual void Read()
        {
        }

        public virtual void IsDirty()
        {
        }
    }
}
