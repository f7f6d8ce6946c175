<?php
// Replaces the watchlist server's getFilmByDate.php for local runs: one line `id;name;rating` for
// each film of year and month, the month under the key pw, as PHPWrapper sends it.
require __DIR__ . '/films.php';
$lines = [];
foreach ($films as $film) {
    if ($film['year'] === ($_POST['year'] ?? '') && $film['month'] === ($_POST['pw'] ?? '')) {
        $lines[] = "$film[id];$film[name];$film[rating]";
    }
}
echo implode("\n", $lines);
