/*
 * Contract for screen preloaders: list data to load, load with a callback, then unload.
 */
using System;
using System.Collections.Generic;
using BelmeZa;
using allalor.common.patterns;

public abstract class BaseScreenPreloader
{
    public abstract List<RData> GetDataList();
    public abstract void Load(Action aCallback);
    public abstract void Unload();
}
