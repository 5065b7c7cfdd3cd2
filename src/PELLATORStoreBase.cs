/*
 * Base store plug-in that tracks whether the store is initialized and passes purchase results to
 * one-shot handlers. Buy stores the success and failure handlers, and a later Purchase or
 * PurchaseFailed calls the matching one once. Init here always reports failure through
 * onInit(false), while Initialized sets inited and reports true.
 */
using System;
using UnityEngine;

public class PELLATORStoreBase
{	
	public bool isPurchasing = false;
	public bool inited = false;
	public System.Action< bool > onInit = delegate {};
	protected Action< PELLATORItemBase > callback;
	protected Action< PELLATORItemBase > fail;
		
	public virtual void Buy( PELLATORItemBase i, Action< PELLATORItemBase > c, Action< PELLATORItemBase > f )
	{
		// Only the latest pair is kept, so a second Buy before a result replaces the earlier
		// handlers.
		callback = c;
		fail = f;
	}

	public virtual void Init( PELLATORItemBase[] items ) {
		InitializeFailed();
	}

	public virtual bool Restore() {
		return false;
	}

	public virtual void InitializeFailed() {
		onInit( false );
		Debug.LogError( "[DDDSTORE]: Can't init store plug-in" );
	}

	public virtual void Purchase( PELLATORItemBase item ){
		Debug.Log( "[DDDSTORE]: Purchased " + item.id );
		// Only nonconsumable and subscription items are marked as owned; any other item is just
		// logged and passed to the callback.
		if( item is PELLATORItemNonconsumable ) ( ( PELLATORItemNonconsumable ) item ).bought = true;
		if( item is PELLATORItemSubscription ) ( ( PELLATORItemSubscription ) item ).bought = true;
		if( callback != null ) {
			callback( item );
			// Cleared so that a repeated purchase report does not call the same handler twice.
			callback = null;
		} 
   	}

   	public virtual void PurchaseFailed( PELLATORItemBase item ){
		Debug.LogError( "[DDDSTORE]: Can't buy item" + item.id );
		if( fail != null ) {
			fail( item );
			fail = null;
		} 
   	}
		
	public virtual void Initialized() {
		inited = true;
		onInit( true );
		Debug.Log( "[DDDSTORE]: inited store plug-in" );
	}
}
