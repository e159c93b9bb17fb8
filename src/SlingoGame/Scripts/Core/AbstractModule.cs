/*
 * Base for singleton game modules. On Start it subscribes to template-file updates and sign-out
 * completion, then calls HandleModuleReady. Successful template updates go to
 * HandleTemplateFilesUpdated, completed sign-outs go to HandleUserSignedOut, and OnDestroy removes
 * both subscriptions.
 */
using System;
using UnityEngine;
using BelmeZa;

public abstract class AbstractModule<T> : MonoSingleton<T> where T : AbstractModule<T>
{
	protected T mTypedInstance;

	protected abstract void HandleModuleReady();

	protected abstract void HandleTemplateFilesUpdated();

	protected abstract void HandleUserSignedOut();

	/// <summary>
	/// Sealed with an empty body, so subclasses put their setup in HandleModuleReady instead.
	/// </summary>
	protected sealed override void Init()
	{
	}

	protected override void OnDestroy()
	{
		// The IsInstantiated checks keep teardown from reaching for a module that is not there.
		if (MonoSingleton<TemplateModule>.IsInstantiated)
		{
			MonoSingleton<TemplateModule>.Instance.OnTemplateFilesUpdated -= new Action<ETemplateErrorCode>(this.OnTemplateFilesUpdated);
		}
		if (MonoSingleton<AuthenticationModule>.IsInstantiated)
		{
			MonoSingleton<AuthenticationModule>.Instance.OnSignOutProcessComplete -= new Action(this.OnUserSignedOutSuccessfully);
		}
	}

	private void Start()
	{
		MonoSingleton<TemplateModule>.Instance.OnTemplateFilesUpdated += new Action<ETemplateErrorCode>(this.OnTemplateFilesUpdated);
		MonoSingleton<AuthenticationModule>.Instance.OnSignOutProcessComplete += new Action(this.OnUserSignedOutSuccessfully);
		this.HandleModuleReady();
	}

	private void OnTemplateFilesUpdated(ETemplateErrorCode aErrorCode)
	{
		// Failed updates are dropped, so subclasses only ever see successful ones.
		if (aErrorCode == ETemplateErrorCode.Success)
		{
			this.HandleTemplateFilesUpdated();
		}
	}

	private void OnUserSignedOutSuccessfully()
	{
		this.HandleUserSignedOut();
	}
}
