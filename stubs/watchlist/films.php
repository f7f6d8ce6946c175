<?php
// Part of the replacement of the watchlist server's scripts for local runs: the logged-in check and
// the films, kept in one JSON file at WATCHLIST_DATA, else watchlist.json in the temp folder.
session_start();
if (!isset($_SESSION['user'])) {
    exit('error;login required');
}
$path = getenv('WATCHLIST_DATA') ?: sys_get_temp_dir() . '/watchlist.json';
$films = is_file($path) ? (json_decode(file_get_contents($path), true) ?: []) : [];

function saveFilms($films)
{
    global $path;
    file_put_contents($path, json_encode($films));
}
