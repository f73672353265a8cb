using System;
using System.Collections.Generic;
using frame8.Logic.Misc.Visual.UI.ScrollRectItemsAdapter;
using frame8.Logic.Misc.Visual.UI.ScrollRectItemsAdapter.Util;
using UnityEngine;

namespace frame8.ScrollRectItemsAdapter.Util
{
	/// <summary>
	/// <para>BaseParamsWithPrefab is a class which provides a handy way of building Params for your SRIA adapters which assume you use prefabs. 
	/// You can depend on the PrefabSize property because it is guaranteed to be initialized when the SRIA is Init-ed
	/// <para/> If you need other custom initializations but want to keep calling the base InitIfNeeded implementation, you need to implement ISRIA 
	/// (see the wiki for how to) and then use it in your SRIA subclass.
	/// You will receive a call to it's InitIfNeeded method from inside SRIA's (your subclass's) InitIfNeeded. 
	/// Make sure you call the overrided implementation of InitIfNeeded of BaseParamsWithPrefab almost last (see the warning from SRIA.InitIfNeeded)
	/// </summary>
    public class BaseParamsWithPrefab : BaseParams
        {

            public RectTransform itemPrefab;

            /// <summary>
            /// -1 marks "not yet read". It is the prefab width for horizontal scroll views and the
            /// height otherwise. scrollRect and itemPrefab must be set before the first read.
            /// </summary>
            public float ItemPrefabSize
            {
                get
                {
                    if (_PrefabSize == -1f)
                    {
                        _PrefabSize = scrollRect.horizontal ? itemPrefab.rect.width : itemPrefab.rect.height;
                    }
                    return _PrefabSize;
                }
            }

            public override void InitIfNeeded(ISRIA sria)
            {
            
                base.InitIfNeeded(sria);

                // Reset so the size is re-read from the prefab on every init rather than kept from
                // a previous one.
                _PrefabSize = -1f;
                _DefaultItemSize = ItemPrefabSize;
            }

            float _PrefabSize = -1f;
        }
    

	#region convenience classes
    /// <summary>
    /// Convenience class which already holds a <see cref="BaseParamsWithPrefab.itemPrefab"/>data member
    /// </summary>
    /// <typeparam name="TData">The model type which the adapter using this params type would use</typeparam>
    public class BaseParamsWithPrefabAndData<TData> : BaseParamsWithPrefab
        {
		/// <summary>
		/// Generic type of the model which will be used by the adapter. The model itself is merely a class which holds data and has
		/// no business logic (i.e a POCO)
		/// </summary>
		[NonSerialized]
        public List<TData> Data = new List<TData>();
        }


	/// <summary>
	/// A more complex version of <see cref="BaseParamsWithPrefabAndData{T}"/>: Doesn't actually hold the Data list of models, but instead 
	/// has a <see cref="Data"/> property which you must implement by initializing a list of your model instances, used by <see cref="NewModelCreator"/>
	/// <para/>
	/// This class can be used by advanced scenarios, where creating all the models is possible or desired. A typical example is 
	/// the HUGE list example scene (scene 8).
	/// </summary>
	/// <typeparam name="TData"></typeparam>
    public abstract class BaseParamsWithPrefabAndLazyData<TData> : BaseParamsWithPrefab
    {
	    /// <summary>
	    /// Stays null until InitIfNeeded unless it is assigned earlier.
	    /// </summary>
	    public LazyList<TData> Data
	    {
		    get;
		    set;
	    }

	    public Func<int, TData> NewModelCreator
	    {
		    get;
		    set;
	    }

		public override void InitIfNeeded(ISRIA sria)
	    {
		    base.InitIfNeeded(sria);

		    // An already assigned list is kept. Otherwise NewModelCreator must be set before this
		    // runs; the adapter's Start sets it before calling base.Start().
		    if (Data == null)
			    Data = new LazyList<TData>(NewModelCreator);
	    }
 	}
    #endregion
}
