/*
 * Builds a combined Spine skin for one SkeletonAnimation by merging attachments from named skins
 * into a private custom skin. Awake seeds the custom skin with the skeleton's starting skin.
 * AddSkin and RestoreSkin merge attachments into it, and RemoveSkin takes them out, falling back
 * to the starting skin's attachment where one exists. These changes reach the skeleton only when
 * ApplySkin assigns the custom skin, except that RemoveSkin also clears matching slots on the live
 * skeleton right away.
 */
using Spine;
using Spine.Unity;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(SkeletonAnimation))]
public class Skinner : MonoBehaviour
{
	private const string CustomSkinName = "CustomSkin";
	private const string SavedSkinName = "SaveSkin";

	[SerializeField]
	private SkinEnumPair[] skins;
	[SerializeField]
	private SkeletonAnimation skeletonAnimation;
	private Skin customSkin;
	private Skin defaultSkin;
	private Skin savedSkin;

	private void Awake()
	{
		customSkin = new Skin(CustomSkinName);
		defaultSkin = skeletonAnimation.Skeleton.Skin;
		if (defaultSkin != null)
		{
			AddToSkin( customSkin, defaultSkin );
		}
	}

	private void OnDisable()
	{
		skeletonAnimation.Skeleton.SetSkin( (Skin)null );
	}

	/// <summary>
	/// Keys not yet in the target are always added. Keys already present are replaced only when
	/// overwrite is true, and if saveSkin is given, the replaced attachment is recorded there first
	/// so that RestoreSkin can merge it back later.
	/// </summary>
	private static void AddToSkin( Skin target, Skin additive, Skin saveSkin = null, bool overwrite = true )
	{
		foreach ( KeyValuePair<Skin.AttachmentKeyTuple, Attachment> attachment in additive.Attachments )
		{
			if ( !target.Attachments.ContainsKey( attachment.Key ) )
			{
				target.Attachments.Add( attachment.Key, attachment.Value );
			}
			else if ( overwrite )
			{
				if ( saveSkin != null )
				{
					saveSkin.Attachments.Add( attachment.Key, target.Attachments[attachment.Key] );
				}

				target.Attachments[attachment.Key] = attachment.Value;
			}
		}
	}

	private static void OverrideSkin( Skeleton skeleton, Skin newSkin )
	{
		if ( newSkin != null )
		{
			ExposedList<Slot> slots = skeleton.Slots;
			for ( int i = 0, slotsCount = slots.Count; i < slotsCount; i++ )
			{
				Slot slot = slots.Items[i];
				// Only slots whose setup data names an attachment are looked up, by slot index and
				// that name. A slot with no match in the new skin keeps its current attachment.
				string attName = slot.data.attachmentName;
				if ( attName != null )
				{
					Attachment attachment = newSkin.GetAttachment( i, attName );
					if ( attachment != null )
					{
						slot.Attachment = attachment;
					}
				}
			}
		}

		skeleton.Skin = newSkin;
	}

	private static void RemoveSkinFromSkeleton( Skeleton skeleton, Skin removalSkin )
	{
		if ( removalSkin != null )
		{
			ExposedList<Slot> slots = skeleton.Slots;
			for ( int i = 0, slotsCount = slots.Count; i < slotsCount; i++ )
			{
				Slot slot = slots.Items[i];
				string attName = slot.data.attachmentName;
				if ( attName != null )
				{
					Attachment attachment = removalSkin.GetAttachment( i, attName );
					if ( attachment != null )
					{
						slot.Attachment = null;
					}
				}
			}
		}
	}

	public void AddSkin( eSkinnerSkinType skin )
	{
		Skin addSkin = FindSkin( skin );
		// The starting skin was already merged in Awake, so adding it again is skipped.
		if ( addSkin == null || addSkin == defaultSkin )
		{
			return;
		}

		AddToSkin( customSkin, addSkin );
	}

	public void AddSkin( eSkinnerSkinType skin, out Skin saveSkin )
	{
		// saveSkin is created before the early return, so callers always receive a non-null skin,
		// which is empty when nothing was added.
		saveSkin = new Skin( SavedSkinName );

		Skin addSkin = FindSkin( skin );
		if ( addSkin == null || addSkin == defaultSkin )
		{
			return;
		}

		AddToSkin( customSkin, addSkin, saveSkin );
	}

	public void RestoreSkin( Skin restoreTarget )
	{
		AddToSkin( customSkin, restoreTarget );
	}

	public void RemoveSkin( eSkinnerSkinType skin )
	{
		Skin removalSkin = FindSkin( skin );
		if ( removalSkin == null )
		{
			return;
		}

		RemoveFromSkin( customSkin, removalSkin );
	}

	public bool HasSkin( eSkinnerSkinType skin )
	{
		foreach ( SkinEnumPair skinPair in skins )
		{
			if ( skinPair.type == skin )
			{
				return true;
			}
		}

		return false;
	}

	public void ApplySkin()
	{
		OverrideSkin( skeletonAnimation.Skeleton, customSkin );
	}

	private void RemoveFromSkin( Skin target, Skin removeTarget )
	{
		// removeTarget must not be null; RemoveSkin skips the null FindSkin returns for unknown types.
		foreach ( KeyValuePair<Skin.AttachmentKeyTuple, Attachment> attachment in removeTarget.Attachments )
		{
			if ( !target.Attachments.ContainsKey( attachment.Key ) )
			{
				continue;
			}

			// Only entries still holding the removed skin's own attachment are reverted. A key
			// that another skin has since overwritten is left alone.
			if ( target.Attachments[attachment.Key] == attachment.Value )
			{
				if ( defaultSkin != null && defaultSkin.Attachments.ContainsKey( attachment.Key ) )
				{
					target.Attachments[attachment.Key] = defaultSkin.Attachments[attachment.Key];
				}
				else
				{
					target.Attachments.Remove( attachment.Key );
				}
			}
		}

		RemoveSkinFromSkeleton( skeletonAnimation.Skeleton, removeTarget );
	}

	private Skin FindSkin( eSkinnerSkinType skin )
	{
		foreach ( SkinEnumPair skinPair in skins )
		{
			if ( skinPair.type == skin )
			{
				// Returns null when the skeleton data has no skin with that name. Only the first
				// pair with a matching type is used.
				return skeletonAnimation.Skeleton.Data.FindSkin( skinPair.skinName );
			}
		}

		return null;
	}
}
